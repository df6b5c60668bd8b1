/*
 * Plays a sprite frame animation on the tile grid with an optional sound, and reports busy until
 * GridSprite signals that its frame cycle has finished.
 */
using UnityEngine;

public class EffectFrameSequence : GridSprite,Effect
{
	private	SystemRegistry mReg;
	private string soundId;
	private bool isBusy;
	public EffectFrameSequence()
	{
	}
	
	//--------------------------------------------------------------------------
	public void Init(SystemRegistry reg, Texture texture, byte soundId)
	{
		mReg=reg;
		Init(mReg.tileGrid,texture);
		isBusy=true;
		
		try
		{
		// An exception from the sound manager is caught and ignored, so the animation still runs
		// with isBusy already set.
		mReg.mgrSound.PlaySound(soundId);
		}
		catch(System.Exception e)
		{
		
		}
	}
   //--------------------------------------------------------------------------
    public override void MyUpdate()
    {		
    	base.MyUpdate();
    	if(GetFrameCycleFinished())
    	{
    		isBusy=false;
    	}
    }
   //--------------------------------------------------------------------------
   public bool IsBusy()
   {
   		return isBusy;
   }
   //--------------------------------------------------------------------------
    public void Discard()
   	{
   		Destroy();
   	}

}

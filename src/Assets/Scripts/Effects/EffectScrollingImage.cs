/*
 * An image that plays a sound, then moves from its grid cell toward row y-1 of the same column. It
 * stays busy while that move is active.
 */
using UnityEngine;

public class EffectScrollingImage : GridSprite,Effect
{
	private	SystemRegistry mReg;
	private string soundId;
	
	private	bool isBusy;
	public EffectScrollingImage()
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
    	// mFlagMoveActive is the GridSprite move flag, so the effect goes idle as soon as the
    	// MoveToXY started in SetXYAndSpeed ends.
    	if(!mFlagMoveActive)
    	{
    		isBusy=false;
    	}
    }
   //--------------------------------------------------------------------------
   public void SetXYAndSpeed(int x, int y, float speed)
   {
   		SetXY(x,y);
   		MoveToXY(x,y-1,speed);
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

/*
 * A rotating sprite that flies from a start cell to a target cell, optionally along an arc, and
 * plays a sound at launch. Its busy state comes from the IsBusy it inherits from RotationSprite.
 */
using UnityEngine;

public class EffectMissile : RotationSprite,Effect
{
	private	SystemRegistry mReg;
	private string soundId;
	
	public EffectMissile()
	{
	}
	
	//--------------------------------------------------------------------------
	public void Init(SystemRegistry reg, Coord fromPos, Coord toPos, float moveSpeed, Texture texture, byte soundId, bool flagArc)
	{
		mReg=reg;
		Init(mReg.tileGrid,texture);
		// The sprite is placed at fromPos before it is turned and sent toward toPos.
		SetXY(fromPos);
		SetRotationTowardsXY(toPos.GetX(), toPos.GetY());
		MoveToXY( toPos.GetX(),toPos.GetY(),moveSpeed, flagArc);	
		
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
    }
    //--------------------------------------------------------------------------
    public void Discard()  //Effect's discard
   	{
   		Destroy();
   	}
    //--------------------------------------------------------------------------
    public Coord GetTargetPos()
    {
    	// Returns the current grid position from GetXY, not the toPos passed to Init.
    	return GetXY();
    }
    //--------------------------------------------------------------------------
    // bool Effect.IsBusy for explicitly
    // implemented interface member method.
    //--------------------------------------------------------------------------
    bool Effect.IsBusy()
    {
    	return IsBusy();
    }
   	

}

/*
 * Floating text built on the HP font. Init sets the text, colour and sound, and SetXYAndSpeed
 * fixes a start and an end point in world space. Unity's per-frame Update then interpolates
 * between those points and clears isBusy once the given time has passed.
 */
using UnityEngine;

public class EffectScrollingText : FontHP,Effect
{
	private string soundId;
	
	private	bool isBusy;
	
	private Vector3 mFromWorld=new Vector3();
	private Vector3 mMoveToWorld=new Vector3();
	private float mMoveToSpeed;
	private float mTimeElapsedSinceMoveActivation;
	private Vector3 myLerpVector=new Vector3();
	
	public EffectScrollingText()
	{
	}
	
	//--------------------------------------------------------------------------
	public void Init(SystemRegistry reg, string text, byte color, byte soundId)
	{
		mReg=reg;
		// scale is set before Init(reg) runs the base font setup.
		scale=0.013f;
		Init(reg);
		SetText(text);
		SetColorMaterial(color);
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
	private void Update()
	{
		mTimeElapsedSinceMoveActivation+=Time.deltaTime;
		// mMoveToSpeed works as a duration in seconds: with 1.0, after 0.5 s the fraction t is 0.5
		// and the text is halfway.
		transform.position=MyLerp(mFromWorld, mMoveToWorld,mTimeElapsedSinceMoveActivation/mMoveToSpeed);
		if(mTimeElapsedSinceMoveActivation>=mMoveToSpeed)
		{
			isBusy=false;
		}
	}
   //--------------------------------------------------------------------------
    public void SetXYAndSpeed(int x, int y, float speed)
    {
    	mMoveToSpeed=speed;
    	
    	mFromWorld.Set(mReg.tileGrid.GetWorldX(x), mReg.tileGrid.GetWorldY(y), transform.position.z);
    
    	// The text is centred in its column by its own width, so SetText, called in Init, must
    	// come before this.
    	float zoneWidth=mReg.tileGrid.GetWorldX(x)-mReg.tileGrid.GetWorldX(x-1);
    	mFromWorld.x=mFromWorld.x+(zoneWidth-GetTextWidthInWorldSpace())/2f;

    	// The end y lies 80% of the way from row y to row y-1. If row y is at world y 0 and row
    	// y-1 at 1, the end is 1-(1-0)*0.2 = 0.8.
    	mMoveToWorld.Set(mFromWorld.x, mReg.tileGrid.GetWorldY(y-1)-(mReg.tileGrid.GetWorldY(y-1)-mReg.tileGrid.GetWorldY(y))*0.2f, transform.position.z);
    	
    	mTimeElapsedSinceMoveActivation=0;
    	
    	transform.position=mFromWorld;

		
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
   	//--------------------------------------------------------------------------
   	private Vector3 MyLerp(Vector3 from, Vector3 to, float t)
   	{
   		// Only x and y are interpolated, and z is taken unchanged from the from vector.
   		myLerpVector.Set(from.x*(1-t)+to.x*t, from.y*(1-t)+to.y*t, from.z);
   		return myLerpVector;
   	}
}

/*
 * Shows a damage marker on a grid cell: a one-frame sprite, frame 1 for a critical hit and frame 0
 * otherwise, with the lost HP drawn as white text parented to it. It stays busy until its frame
 * cycle finishes.
 */
using UnityEngine;

public class EffectHPLoss : GridSprite,Effect
{
	private	SystemRegistry mReg;
	private	bool isBusy;
	private bool criticalHit;
	private int hpLoss;
	private FontHP fontHPLoss;
	public EffectHPLoss()
	{
	}
	
	//--------------------------------------------------------------------------
	
	public void Init(SystemRegistry reg, Texture texture, bool flagCritical, int lostHP)
	{
		mReg=reg;
		Init(mReg.tileGrid,texture);
		isBusy=true;
		criticalHit=flagCritical;
		hpLoss=lostHP;
		if(criticalHit)
		{
			SetFrameSequence(new int[]{1});
		}
		else
			SetFrameSequence(new int[]{0});
		SetFrameSequenceSpeed(0.8f);
		
		fontHPLoss=reg.factory.CreateFontHPLoss(mReg);
		fontHPLoss.SetText(hpLoss+"");
		fontHPLoss.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		// Parenting the text to this object makes it follow any later movement of the marker.
		fontHPLoss.gameObject.transform.parent=this.gameObject.transform;	
	}
	//--------------------------------------------------------------------------
	public void SetXY(int posX, int posY)
	{
		base.SetXY(posX, posY);
		// zoneWidth is one column's world width, and the text is centred in a square of that size.
		// With GetWorldX(5)=10, GetWorldX(4)=9 and a text 0.4 wide, x becomes 10+(1-0.4)/2 = 10.3.
		// Init must run first to set mReg and the font.
		float zoneWidth=mReg.tileGrid.GetWorldX(posX)-mReg.tileGrid.GetWorldX(posX-1); 
		float xAdjust=mReg.tileGrid.GetWorldX(posX)+(zoneWidth-fontHPLoss.GetTextWidthInWorldSpace())/2f;
		float yAdjust=transform.position.y+(zoneWidth-fontHPLoss.GetTextHeightInWorldSpace())/2f;
		fontHPLoss.gameObject.transform.position=new Vector3(xAdjust, yAdjust , transform.position.z);		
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

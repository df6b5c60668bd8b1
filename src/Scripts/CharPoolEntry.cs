/*
 * Builds and fills one row of a scrolling character list. Init creates a number label, a class
 * sprite, an elite badge and six text labels on the scroll-list camera and parents them under the
 * shared parent object. It then calls Assign to fill them and SetPosition to place the row. Assign
 * can be called again later to show a different character in the same row without rebuilding it.
 * Layout comes from three column offsets and three text lines within a row of fixed height.
 */
using UnityEngine;

public class CharPoolEntry
{
	private SystemRegistry mReg;
	private GameObject parent;
	
	private int entryIndex;
	
	private FontBasic fontNumber;
	/// <summary>
	/// Left column: holds the list number, the class sprite and the elite badge.
	/// </summary>
	private float COL_1 = 0.02f;
	private ScreenSprite spriteCharacter;
	private ScreenSprite goEliteMark;
	private FontBasic fontName;
	private FontBasic fontHP;
	private FontBasic fontClass;
	private FontBasic fontAtk;
	private FontBasic fontLvl;
	private FontBasic fontMov;
	/// <summary>
	/// COL_2 and COL_3 are the x offsets of the two text columns; each holds three stacked lines.
	/// </summary>
	private float COL_2 = 0.27f;
	private float COL_3 = 0.67f;
	private float localScale = 1.2f;
	
	/// <summary>
	/// Only stores references; no display objects exist until Init runs, so SetPosition and Assign
	/// must not be called before it.
	/// </summary>
	public CharPoolEntry(SystemRegistry reg, GameObject _parent)
	{
		mReg = reg;
		parent = _parent;
	}
	
	public void Init(int _entryIndex, Char chr)
	{
		entryIndex = _entryIndex;
		fontNumber = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontNumber.transform.parent = parent.transform;
		fontNumber.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		
		// A null character still gets a sprite, the peasant image, so the row has something to
		// show; Assign will then leave every label empty.
		if(chr==null) {
			spriteCharacter = mReg.factory.CreateScreenSprite(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), 
								4, 4, "ch_peasant.png", localScale*1);
		}else{
			spriteCharacter = mReg.factory.CreateScreenSprite(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), 
								4, 4, CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName, localScale*1);
		}		
		
		// The sprite is a 4x4 sheet showing one fixed frame.
		spriteCharacter.SetFrameSequence(new int[1]{7});
		spriteCharacter.transform.parent = parent.transform;
		
		goEliteMark = mReg.factory.CreateScreenSprite(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), 
				2, 1, "elite.png", localScale*.8f);
		goEliteMark.transform.parent = parent.transform;
			
		fontName = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontName.transform.parent = parent.transform;
		
		fontHP = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontHP.transform.parent = parent.transform;
		
		fontClass = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontClass.transform.parent = parent.transform;
		fontClass.SetColorMaterial(GameConfiguration.COLOR_BLUE);
		
		fontAtk = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontAtk.transform.parent = parent.transform;
		
		fontLvl = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontLvl.transform.parent = parent.transform;
		
		fontMov = mReg.factory.CreateScreenFont(mReg, this.mReg.game.scrollListCamera.GetComponent<Camera>(), localScale);
		fontMov.transform.parent = parent.transform;
		
		// Fill before placing: the row for entryIndex 3 lands at y = 3 * 0.1665 = 0.4995.
		this.Assign(chr, entryIndex);
		this.SetPosition(entryIndex*GetHeight());
	}
	
	/// <summary>
	/// Text lines sit at yPos + 0.02, 0.06 and 0.1. With yPos 0.4995, the name is drawn at (0.27,
	/// 0.5195) and the movement label at (0.67, 0.5995).
	/// </summary>
	public void SetPosition(float yPos)
	{
		fontNumber.SetPosition(COL_1, yPos+.02f, -2);
		
		spriteCharacter.SetPosition(COL_1, yPos, -2);
		
		// The badge is offset slightly from the sprite's corner and placed at depth -2.4 rather
		// than the -2 used by everything else.
		goEliteMark.SetPosition(COL_1+.005f, yPos+.03f, -2.4f);
		
		fontName.SetPosition(COL_2, yPos+.02f, -2);
		fontHP.SetPosition(COL_3, yPos+.02f, -2);
		
		fontClass.SetPosition(COL_2, yPos+.06f, -2);
		fontAtk.SetPosition(COL_3, yPos+.06f, -2);
		
		fontLvl.SetPosition(COL_2, yPos+.1f, -2);
		fontMov.SetPosition(COL_3, yPos+.1f, -2);
	}
	
	/// <summary>
	/// listIndex sets only the displayed number, shown 1-based, so index 0 shows "1". Every label's
	/// text and color is rewritten on each call, so stale values from a previous character are
	/// replaced.
	/// </summary>
	public void Assign(Char chr, int listIndex)
	{
		// Returning early leaves whatever this row showed before.
		if(chr==null){return;}
		
		fontNumber.SetText(""+(listIndex+1));
		// The material is swapped rather than the sprite recreated, which keeps the frame and
		// position set in Init.
		spriteCharacter.ChangeMaterial(mReg.factory.GetMaterial(CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName));
		
		// Frame 1 of the badge sheet is used above TOP_ELITE_LVL, and frame 0 for any positive
		// level up to it.
		if(chr.GetEliteLvl() > 0){
			goEliteMark.SetActive(true);
			//use 2 images for vetarn & elite, but there is no variable in here for vetarn
			//for now that variable will be set in SortAndSearchDisplay.SetDisplay
			if(chr.GetEliteLvl() > Char.TOP_ELITE_LVL){
				goEliteMark.SetFrameSequence(new int[1] {1} );
			}else{
				goEliteMark.SetFrameSequence(new int[1] {0} );
			}
		}else{
			goEliteMark.SetActive(false);
		}
		
		fontName.SetText(chr.GetFirstName());
		
		// A knocked-out character shows only a greyed name and a red status line in the class
		// slot. The other stat labels are blanked, and their colors are left as they were.
		if(chr.GetTurnsStillKnockedOut() > 0){
			fontName.SetColorMaterial(GameConfiguration.COLOR_GREY);
			fontHP.SetText("");//if character is disabled, then show nothing for hp
			string textDisabled;
			
			if(chr.GetTurnsStillKnockedOut() >= 100) //100 means not available in current scen, 200 means in the vault
				textDisabled = "Not available in this scenario";
			else
				textDisabled = "** " + chr.GetTurnsStillKnockedOut() + " turn(s) disabled **";
			
			fontClass.SetText(textDisabled);
			fontClass.SetColorMaterial(GameConfiguration.COLOR_RED);
			fontAtk.SetText("");
			fontLvl.SetText("");
			fontMov.SetText("");			
		}else{
			fontHP.SetText(chr.GetHP() + "/" + chr.GetHPMax());
			fontClass.SetText( chr.GetClassName() );
			if(chr.GetDamageAttrib() == Attributes.POW){
				fontAtk.SetText("Pow "+chr.GetPow());
			}else{
				fontAtk.SetText("Atk "+chr.GetAtk());
			}
			fontLvl.SetText("Lv."+chr.GetLvl()+"  Exp "+chr.GetExp()+"%");
			fontMov.SetText("Mov "+chr.GetMovRange());
			// Everything is greyed while the ally roster is at or above the active limit, except
			// in camp scenarios.
			if( mReg.charList.GetNoOfFactionMembers(Faction.ALLY) >= mReg.allyPool.GetMaxActiveFactionMembers() 
					&& ! mReg.cmps.IsCampScenario(mReg.sm.GetScenId())){
				fontName.SetColorMaterial(GameConfiguration.COLOR_GREY);
				fontHP.SetColorMaterial(GameConfiguration.COLOR_GREY);
				fontClass.SetColorMaterial(GameConfiguration.COLOR_GREY);
				fontAtk.SetColorMaterial(GameConfiguration.COLOR_GREY);
				fontLvl.SetColorMaterial(GameConfiguration.COLOR_GREY);
				fontMov.SetColorMaterial(GameConfiguration.COLOR_GREY);
			}else{
				fontName.SetColorMaterial(GameConfiguration.COLOR_WHITE);
				// The column matching the current sort is highlighted blue: 1 class, 2 level, 3
				// HP, 4 attack, 5 movement.
				if(GameOptions.currentSortAlgorithm == 3)
					fontHP.SetColorMaterial(GameConfiguration.COLOR_BLUE);
				else
					fontHP.SetColorMaterial(GameConfiguration.COLOR_WHITE);	
				if(GameOptions.currentSortAlgorithm == 1)
					fontClass.SetColorMaterial(GameConfiguration.COLOR_BLUE);
				else
					fontClass.SetColorMaterial(GameConfiguration.COLOR_WHITE);	
				if(GameOptions.currentSortAlgorithm == 4)
					fontAtk.SetColorMaterial(GameConfiguration.COLOR_BLUE);
				else
					fontAtk.SetColorMaterial(GameConfiguration.COLOR_WHITE);	
				if(GameOptions.currentSortAlgorithm == 2)
					fontLvl.SetColorMaterial(GameConfiguration.COLOR_BLUE);
				else
					fontLvl.SetColorMaterial(GameConfiguration.COLOR_WHITE);	
				if(GameOptions.currentSortAlgorithm == 5)
					fontMov.SetColorMaterial(GameConfiguration.COLOR_BLUE);
				else
					fontMov.SetColorMaterial(GameConfiguration.COLOR_WHITE);	
			}
		}
	}
	
	/// <summary>
	/// Row height is also the spacing Init uses to stack rows by index.
	/// </summary>
	public static float GetHeight()
	{
		return .1665f;
	}
}

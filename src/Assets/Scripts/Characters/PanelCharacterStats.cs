/*
 * Shows the stats tab of the character panel: nine stat tiles in a two-column grid, each with a
 * value, a short label and a description, plus a training button in camp scenarios. Show picks the
 * character and lets the base panel set up first. It then builds this tab's widgets once through
 * CreateEntriesDerived and refreshes their text through InitEntriesDerived on every call.
 * OnClicked sends a click either to the training flow or to ChangeFocus for the clicked tile.
 * Train opens a yes/no dialog whose answer arrives later in CallbackTraining, which works on
 * charPanelCalledFor, the character the panel is currently showing.
 */
using UnityEngine;
using System;

public class PanelCharacterStats : PanelCharacters
{
	/// <summary>
	/// Vertical positions of the five tile rows. Rows 1 to 3 are 0.10 apart, and row 4 sits 0.13
	/// below row 3 to set the defense block apart. The same constants place the tiles, values,
	/// labels and focus frame, so changing one moves all of them together.
	/// </summary>
	private const float ROW_1 = 0.16f;
	private const float ROW_2 = 0.26f;
	private const float ROW_3 = 0.36f;
	private const float ROW_4 = 0.49f;
	private const float ROW_5 = 0.59f;
	
	/// <summary>
	/// Left edges of the two tile columns. Every x position in this class is one of these plus an
	/// offset.
	/// </summary>
	private const float COL_1 = 0.16f;
	private const float COL_2 = 0.55f;
	
	/// <summary>
	/// A value's x is its column plus this offset. The HP value sits at 0.16 + 0.105 = 0.265, and
	/// the SP value at 0.55 + 0.115 = 0.665.
	/// </summary>
	private const float DIST_COL = 0.105f; // distance of values in the first column
	private const float DIST_COL_2 = 0.115f; // distance of values in the second column
	/// <summary>
	/// Defense values use a wider offset, so DPhy lands at 0.16 + 0.15 = 0.31 and DMag at 0.55 +
	/// 0.15 = 0.70.
	/// </summary>
	private const float DIST_COL_DEF = 0.15f; // distance of values for defense
	
	private const float DIST_ROW = 0.01f; // distance of first row for labels
	
	/// <summary>
	/// Labels and descriptions share this x offset. For row 1 the label sits at y 0.16 + 0.01 =
	/// 0.17 and the description just below it at 0.16 + 0.043 = 0.203.
	/// </summary>
	private const float DIST_COL_ATTRIB = 0.025f; // distance of labels and descriptions
	private const float DIST_ROW_ATTRIB = 0.01f; // distance of first row for values
	private const float DIST_ROW_DESC = 0.043f; // distance of first row for description
	
	/// <summary>
	/// These depths keep the focus frame between the tile background and the text. Changing one
	/// without the others can hide the text behind the frame or the frame behind the tile.
	/// </summary>
	private const float Z_TEXT = -1.0f;
	private const float Z_STAT_BG = -0.5f;
	private const float Z_STAT_FOCUS = -0.8f;
	
	/// <summary>
	/// Material indices passed to SetColorMaterial. Values are normally drawn with COLOR_VALUE, and
	/// only the focused stat's value switches to COLOR_FOCUS.
	/// </summary>
	private const int COLOR_VALUE = 0;
	private const int COLOR_LABEL = 4;
	private const int COLOR_TEXT = 5;
	private const int COLOR_FOCUS = 6;
	
	/// <summary>
	/// Sound ids passed to mgrSound.PlaySound: one for the click on the training button, one when
	/// the training has been paid for.
	/// </summary>
	private const int SOUND_CLICK = 12;
	private const int SOUND_TRAINED = 9;
	
	/// <summary>
	/// Attribute codes, compared with GetFocussedAttrib and passed to Focus.ChangeFocusAttribTo.
	/// ATTRIB_NONE hides the focus frame. The numbering does not follow the on-screen order:
	/// DEF_BOW is 6 and DEF_MAG is 7, while DMag's tile comes before DBow's.
	/// </summary>
	private const byte ATTRIB_NONE = 0;
	private const byte ATTRIB_HP = 1;
	private const byte ATTRIB_SP = 2;
	private const byte ATTRIB_ATK = 3;
	private const byte ATTRIB_POW = 4;
	private const byte ATTRIB_DEF_PHY = 5;
	private const byte ATTRIB_DEF_BOW = 6;
	private const byte ATTRIB_DEF_MAG = 7;
	private const byte ATTRIB_CRIT = 8;
	private const byte ATTRIB_MOV = 9;
	
	
	/// <summary>
	/// The training button and a separate caption for the next level and fee. The caption gets its
	/// text, position and visibility only in InitEntriesDerived.
	/// </summary>
	private Button btnTraining;
	private FontBasic fontTraining;
	
	/// <summary>
	/// One background tile per stat. The tiles are also the click areas that OnClicked tests, and
	/// focusSelection is moved onto whichever tile is focused.
	/// </summary>
	private ScreenSprite focusSelection;
	private ScreenSprite bgStatHP;
	private ScreenSprite bgStatSP;
	private ScreenSprite bgStatAtk;
	private ScreenSprite bgStatPow;
	private ScreenSprite bgStatCrit;
	private ScreenSprite bgStatMov;
	private ScreenSprite bgStatDPhy;
	private ScreenSprite bgStatDMag;
	private ScreenSprite bgStatDBow;
	
	/// <summary>
	/// Value texts, rewritten on every InitEntriesDerived. fontHPRegen holds only the "Regen"
	/// caption or an empty string; the regen amount itself is written into fontHP.
	/// </summary>
	private FontBasic fontHP;
	private FontBasic fontHPRegen;
	private FontBasic fontSP;
	private FontBasic fontAtk;
	private FontBasic fontPow;
	private FontBasic fontCrit;
	private FontBasic fontMov;
	private FontBasic fontDPhy;
	private FontBasic fontDMag;
	private FontBasic fontDBow;
	
	private FontBasic focusExplanation;
	
	/// <summary>
	/// Set once CreateEntriesDerived has run. The widgets are then reused for every later Show and
	/// every character shown in this panel instance.
	/// </summary>
	private bool flagSubInitialized = false;
	

	public PanelCharacterStats()
		: base()
	{
		
	}
	
	/// <summary>
	/// When chr is null, the ring's current element is cast to Char and shown. base.Show runs
	/// before anything below uses mReg or the derived widgets.
	/// </summary>
	public void Show(SystemRegistry reg, Char chr, FlexList _ringVector, GUICallbackDelegate callbackFunction)
	{
		if (chr == null) {
			chr = (Char)(_ringVector.CurrentElement());
		}
		
		base.Show (reg, chr, _ringVector, callbackFunction);
		
		// select fitting frame within frame sequence for this tab
		tabCharacter.SetFrameSequence(TAB_STATS);
		
		// Creation happens only on the first Show, so later calls only refresh text instead of
		// stacking duplicate sprites under the panel.
		if (!flagSubInitialized)
		{
			CreateEntriesDerived();
			
			flagSubInitialized = true;
		}
		
		InitEntriesDerived(chr); // call bevor buttons are shown

		// In camp, only the button is enabled here. The caption keeps whatever visibility
		// InitEntriesDerived just gave it, based on whether the character can be trained.
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			// activate per instance
			btnTraining.SetActive(true);
			// inner font not activated
		}
		else
		{
			// Outside camp, both the button and its caption are hidden, since InitEntriesDerived
			// leaves the caption untouched in that case.
			btnTraining.SetActive(false);
			fontTraining.SetActive(false);
		}
	}

	
	/// <summary>
	/// Creates every sprite and font of this tab and parents each one to the panel's gameObject, so
	/// they are shown, hidden and moved together with the panel. Labels and descriptions never
	/// change, so they are not kept in fields.
	/// </summary>
	private void CreateEntriesDerived()
	{
		// TRAINING

		btnTraining = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_large.png", 1.0f);
		btnTraining.SetText("Training");
		btnTraining.gameObject.transform.parent = gameObject.transform;
		// GetCenterX centres the button horizontally; only its height is fixed, at 0.796.
		btnTraining.SetPosition(btnTraining.GetCenterX(), 0.796f, -1.0f);
		
		// The caption is created without text or position; InitEntriesDerived places it after its
		// text is set, because its centred x depends on that text.
		fontTraining = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontTraining.gameObject.transform.parent = gameObject.transform;
		
		// FOCUS
		
		focusSelection = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_selected_bg.png");
		focusSelection.gameObject.transform.parent = gameObject.transform;
		
		// Nine tiles follow, alternating COL_1 and COL_2 down the rows. DBow is alone in row 5.
		bgStatHP = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatHP.gameObject.transform.parent = gameObject.transform;
		bgStatHP.SetPosition(COL_1, ROW_1, Z_STAT_BG);
		
		bgStatSP = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatSP.gameObject.transform.parent = gameObject.transform;
		bgStatSP.SetPosition(COL_2, ROW_1, Z_STAT_BG);

		bgStatAtk = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatAtk.gameObject.transform.parent = gameObject.transform;
		bgStatAtk.SetPosition(COL_1, ROW_2, Z_STAT_BG);

		bgStatPow = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatPow.gameObject.transform.parent = gameObject.transform;
		bgStatPow.SetPosition(COL_2, ROW_2, Z_STAT_BG);

		bgStatCrit = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatCrit.gameObject.transform.parent = gameObject.transform;
		bgStatCrit.SetPosition(COL_1, ROW_3, Z_STAT_BG);
		
		bgStatMov = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatMov.gameObject.transform.parent = gameObject.transform;
		bgStatMov.SetPosition(COL_2, ROW_3, Z_STAT_BG);
		
		bgStatDPhy = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatDPhy.gameObject.transform.parent = gameObject.transform;
		bgStatDPhy.SetPosition(COL_1, ROW_4, Z_STAT_BG);
		
		bgStatDMag = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatDMag.gameObject.transform.parent = gameObject.transform;
		bgStatDMag.SetPosition(COL_2, ROW_4, Z_STAT_BG);
		
		bgStatDBow = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "stats_bg.png");
		bgStatDBow.gameObject.transform.parent = gameObject.transform;
		bgStatDBow.SetPosition(COL_1, ROW_5, Z_STAT_BG);
		
		fontHP = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontHP.gameObject.transform.parent = gameObject.transform;
		fontHP.SetPosition (COL_1+DIST_COL, ROW_1+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontHPRegen = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontHPRegen.gameObject.transform.parent = gameObject.transform;
		fontHPRegen.SetColorMaterial(COLOR_TEXT);
		// Placed at fixed coordinates rather than from the grid constants, so moving ROW_1 or
		// COL_1 does not move this caption.
		fontHPRegen.SetPosition (0.394f, 0.204f, Z_TEXT);
		
		fontSP = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontSP.gameObject.transform.parent = gameObject.transform;
		fontSP.SetPosition (COL_2+DIST_COL_2, ROW_1+DIST_ROW_ATTRIB, Z_TEXT);

		fontAtk = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontAtk.gameObject.transform.parent = gameObject.transform;
		fontAtk.SetPosition (COL_1+DIST_COL, ROW_2+DIST_ROW_ATTRIB, Z_TEXT);

		fontPow = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontPow.gameObject.transform.parent = gameObject.transform;
		fontPow.SetPosition (COL_2+DIST_COL_2, ROW_2+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontHP = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontHP.gameObject.transform.parent = gameObject.transform;
		fontHP.SetPosition (COL_1+DIST_COL, ROW_1+DIST_ROW_ATTRIB, Z_TEXT);

		fontCrit = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontCrit.gameObject.transform.parent = gameObject.transform;
		fontCrit.SetPosition (COL_1+DIST_COL, ROW_3+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontMov = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontMov.gameObject.transform.parent = gameObject.transform;
		fontMov.SetPosition (COL_2+DIST_COL_2, ROW_3+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontDPhy = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontDPhy.gameObject.transform.parent = gameObject.transform;
		fontDPhy.SetPosition (COL_1+DIST_COL_DEF, ROW_4+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontDMag = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontDMag.gameObject.transform.parent = gameObject.transform;
		fontDMag.SetPosition (COL_2+DIST_COL_DEF, ROW_4+DIST_ROW_ATTRIB, Z_TEXT);
		
		fontDBow = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontDBow.gameObject.transform.parent = gameObject.transform;
		fontDBow.SetPosition (COL_1+DIST_COL_DEF, ROW_5+DIST_ROW_ATTRIB, Z_TEXT);
		
		// One local reference is reused for each label and description; after creation each one is
		// reachable only as a child of the panel.
		FontBasic fontActualEntry;
		
		// labels
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("HP");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_1+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("SP");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_1+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("Atk");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_2+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("Pow");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_2+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("Crit");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_3+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("Mov");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_3+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("DPhy");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_4+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("DMag");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_4+DIST_ROW, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_LABEL);
		fontActualEntry.SetText("DBow");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_5+DIST_ROW, Z_TEXT);

		// descriptions
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Hit Points");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_1+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Skill Points");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_1+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Weapon Attack");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_2+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Skill Power");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_2+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Critical Chance");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_3+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Move Range");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_3+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Physical Defense");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_4+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Magical Defense");
		fontActualEntry.SetPosition (COL_2+DIST_COL_ATTRIB, ROW_4+DIST_ROW_DESC, Z_TEXT);
		
		fontActualEntry = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontActualEntry.gameObject.transform.parent = gameObject.transform;
		fontActualEntry.SetColorMaterial(COLOR_TEXT);
		fontActualEntry.SetText("Bow Defense");
		fontActualEntry.SetPosition (COL_1+DIST_COL_ATTRIB, ROW_5+DIST_ROW_DESC, Z_TEXT);
		
		// Created at 0.68 scale, smaller than the other fonts, and placed below the last tile row
		// at y 0.686.
		focusExplanation = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.68f);
		focusExplanation.name = "_explanation";
		focusExplanation.gameObject.transform.parent = gameObject.transform;
		focusExplanation.SetColorMaterial(COLOR_TEXT);
		focusExplanation.SetText("Attribute focus (green frame) can be changed to boost a particular stat. Attribute focus has no impact on attribute gain during level up.", 0.7f, 0.0f);
		focusExplanation.SetPosition (COL_1+DIST_COL_ATTRIB, 0.686f, Z_TEXT);
	}

	/// <summary>
	/// Refreshes every value on the tab. It runs on each Show, after a focus change and after
	/// training. The caption uses CanBeTrained's empty-string result to mean the character can be
	/// trained; any other string is a reason not to. A trainable level 4 character with a fee of
	/// 200 gets "Level up to Lv.5 for 200 Gold". At CHAR_MAX_LVL, or when a reason is returned, the
	/// caption is hidden.
	/// </summary>
	protected override void InitEntriesDerived(Char chr)
	{
		// on every show
		if (mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			if (chr.CanBeTrained().Equals(String.Empty))
			{
				if (chr.GetLvl() != mReg.cfg.CHAR_MAX_LVL) {
					fontTraining.SetActive(true);
					fontTraining.SetText("Level up to Lv."+(chr.GetLvl()+1)+" for "+chr.CalcTrainingFee()+" Gold");
					// Positioned after SetText so that GetCenterX centres the new text.
					fontTraining.SetPosition (fontTraining.GetCenterX(), 0.768f, Z_TEXT);
				}
				else
				{
					fontTraining.SetActive(false);
				}
			}
			else {
				fontTraining.SetActive(false);
			}
		}
		
		// With HP 30 of 40 and regen 2, this shows "30/40    2" next to a "Regen" caption. With
		// regen 0 it shows "30/40" and the caption is emptied.
		if (chr.GetHPRegen() > 0) {
			fontHP.SetText(chr.GetHP()+"/"+chr.GetHPMax()+"    "+chr.GetHPRegen());
		}
		else {
			fontHP.SetText(chr.GetHP()+"/"+chr.GetHPMax());
		}
		if (chr.GetHPRegen() > 0) {
			fontHPRegen.SetText("Regen");
		}
		else {
			fontHPRegen.SetText(String.Empty);
		}
		
		fontSP.SetText(chr.GetSP()+"/"+chr.GetSPMax());
		fontAtk.SetText(chr.GetAtk()+" "+chr.GetAtkTypeText());
		// Appending String.Empty turns the number into text. Crit and the three defenses are shown
		// as percentages instead.
		fontPow.SetText(chr.GetPow()+String.Empty);
		fontCrit.SetText(chr.GetCritChance()+"%");
		fontMov.SetText(chr.GetMovRange()+String.Empty);
		fontDPhy.SetText(chr.GetDefPhy()+"%");
		fontDMag.SetText(chr.GetDefMag()+"%");
		fontDBow.SetText(chr.GetDefBow()+"%");
		
		DisplayFocus(chr.GetFocussedAttrib()); // highlight focus only
	}
	
	/// <summary>
	/// The training button is checked first and returns, so a click on it never reaches the tiles.
	/// The camp check repeats the condition Show uses to enable the button, so outside camp a click
	/// in the button's area goes on to the tile tests.
	/// </summary>
	protected override void OnClicked(Vector3 mousePosition)
	{
		if (btnTraining.HitTest(mousePosition) && mReg.cmps.IsCampScenario(mReg.sm.GetScenId()))
		{
			// Any exception from playing the sound is swallowed, so a sound problem cannot stop
			// training.
			try {
				mReg.mgrSound.PlaySound(SOUND_CLICK);
			} catch (Exception) {}
			
			// An empty string means training is allowed; any other text is shown to the player as
			// the reason.
			String cantBeTrainedReason = charPanelCalledFor.CanBeTrained();
			if (cantBeTrainedReason.Equals(String.Empty))
			{
				// This only opens the confirmation dialog; gold and level change later, in
				// CallbackTraining.
				Train(charPanelCalledFor, charPanelCalledFor.GetTrainer());
			}
			else
			{
				mReg.game.ShowMessageBox("Info", cantBeTrainedReason, null);
			}
			return;
		}
		// The tile tests are independent ifs, each leading to ChangeFocus, which ignores a click
		// on the attribute that is already focused.
		if (bgStatHP.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_HP);
		}
		if (bgStatSP.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_SP);
		}
		if (bgStatAtk.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_ATK);
		}
		if (bgStatPow.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_POW);
		}
		if (bgStatCrit.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_CRIT);
		}
		if (bgStatMov.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_MOV);
		}
		if (bgStatDPhy.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_DEF_PHY);
		}
		if (bgStatDMag.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_DEF_MAG);
		}
		if (bgStatDBow.HitTest(mousePosition)) {
			ChangeFocus(ATTRIB_DEF_BOW);
		}
	}

	/// <summary>
	/// Resets all nine values to the normal colour, then highlights one. ATTRIB_NONE hides the
	/// frame. A code that no case matches leaves the frame visible where it last was, with no value
	/// highlighted.
	/// </summary>
	private void DisplayFocus(byte attribute)
	{
		fontHP.SetColorMaterial(COLOR_VALUE);
		fontSP.SetColorMaterial(COLOR_VALUE);
		fontAtk.SetColorMaterial(COLOR_VALUE);
		fontPow.SetColorMaterial(COLOR_VALUE);
		fontCrit.SetColorMaterial(COLOR_VALUE);
		fontMov.SetColorMaterial(COLOR_VALUE);
		fontDPhy.SetColorMaterial(COLOR_VALUE);
		fontDMag.SetColorMaterial(COLOR_VALUE);
		fontDBow.SetColorMaterial(COLOR_VALUE);
		focusSelection.SetActive(attribute != ATTRIB_NONE);
		
		switch (attribute)
		{
		case ATTRIB_HP:
			focusSelection.SetPosition (COL_1, ROW_1, Z_STAT_FOCUS); // place under selection
			fontHP.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_SP:
			focusSelection.SetPosition (COL_2, ROW_1, Z_STAT_FOCUS); // place under selection
			fontSP.SetColorMaterial(COLOR_FOCUS);
			break;

		case ATTRIB_ATK:
			focusSelection.SetPosition (COL_1, ROW_2, Z_STAT_FOCUS); // place under selection
			fontAtk.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_POW:
			focusSelection.SetPosition (COL_2, ROW_2, Z_STAT_FOCUS); // place under selection
			fontPow.SetColorMaterial(COLOR_FOCUS);
			break;

		case ATTRIB_CRIT:
			focusSelection.SetPosition (COL_1, ROW_3, Z_STAT_FOCUS); // place under selection
			fontCrit.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_MOV:
			focusSelection.SetPosition (COL_2, ROW_3, Z_STAT_FOCUS); // place under selection
			fontMov.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_DEF_PHY:
			focusSelection.SetPosition (COL_1, ROW_4, Z_STAT_FOCUS); // place under selection
			fontDPhy.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_DEF_MAG:
			focusSelection.SetPosition (COL_2, ROW_4, Z_STAT_FOCUS); // place under selection
			fontDMag.SetColorMaterial(COLOR_FOCUS);
			break;
			
		case ATTRIB_DEF_BOW:
			focusSelection.SetPosition (COL_1, ROW_5, Z_STAT_FOCUS); // place under selection
			fontDBow.SetColorMaterial(COLOR_FOCUS);
			break;
		}
	}
	
	/// <summary>
	/// The checks run in a fixed order: ally, in pool, not knocked out, turn not finished. The
	/// first that fails shows its message and nothing changes.
	/// </summary>
	private void ChangeFocus(byte attribute)
	{
		if (attribute != ATTRIB_NONE)
		{
			if (!charPanelCalledFor.IsAlly())
			{
				mReg.game.ShowMessageBox("Info", "Focus can be changed for Allies only.", null);
			}
			else
			{
				if (!charPanelCalledFor.IsInPool())
				{
					mReg.game.ShowMessageBox("Info", "Focus can be changed in the barracks only.", null);
				}
				else
				{
					if (charPanelCalledFor.GetTurnsStillKnockedOut() > 0)
					{
						mReg.game.ShowMessageBox("Info", "Focus cannot be changed for wounded or absent characters.", null);
					}
					else
					{
						if (charPanelCalledFor.HasFinishedTurn())
						{
							mReg.game.ShowMessageBox("Info", "Focus cannot be changed after finishing a character's turn.", null);
						}
						else
						{
							// Choosing the focused attribute again does nothing. A real change
							// sets the focus, calls Rest on the character and redraws the tab so
							// that both effects show.
							if (charPanelCalledFor.GetFocussedAttrib() != attribute)
							{
								Focus.ChangeFocusAttribTo(charPanelCalledFor, attribute);
								charPanelCalledFor.Rest();
								InitEntriesDerived(charPanelCalledFor);
							}
						}						
					}					
				}				
			}			
		}
	}

	/// <summary>
	/// The fee here is used only in the prompt text, and the trainer only for the dialog title.
	/// CallbackTraining looks up the fee again from charPanelCalledFor when the answer arrives.
	/// </summary>
	private void Train(Char chr, Char chrTrainer)
	{
		int fee = chr.CalcTrainingFee();
		
		mReg.game.dlgYesNo.Show(mReg, "Trainer "+chrTrainer.GetFirstName(), "Pay "+fee+" gold for training?", CallbackTraining);
	}
	
	/// <summary>
	/// Only a YES answer acts. Gold is read from Char, not from an instance. With 150 gold and a
	/// fee of 200 the message is shown and nothing changes; with 500 gold, 300 remain after paying.
	/// </summary>
	public void CallbackTraining(int choice)
	{
		if (choice == DlgYesNo.YES)
		{
			int fee = charPanelCalledFor.CalcTrainingFee();
			
			if (Char.GetGold() < fee)
			{
				mReg.game.ShowMessageBox("Info", "Not enough gold for training.", null);
				return;
			}
			
			try {
				mReg.mgrSound.PlaySound(SOUND_TRAINED);
			} catch (Exception) {}
			
			// Gold is deducted first. Then the experience is set to exactly what the next level
			// needs, and only after that is DoLvlUp(true) called, followed by Rest.
			Char.SetGold(Char.GetGold() - fee);
			charPanelCalledFor.SetExp(charPanelCalledFor.GetExpForNextLvl());
			charPanelCalledFor.DoLvlUp(true);
			charPanelCalledFor.Rest();

			// Both the base entries and this tab are redrawn, because the new level changes values
			// in both. This also recomputes the caption for the new level, which hides it once
			// CHAR_MAX_LVL is reached.
			InitEntries(charPanelCalledFor);
			InitEntriesDerived(charPanelCalledFor);
		}
	}
}

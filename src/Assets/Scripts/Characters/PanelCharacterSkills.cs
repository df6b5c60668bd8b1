/*
 * Shows a character's skills as rows, with a highlight and a description for the selected skill,
 * as the skills tab of the character panel. The rows are created on the first Show and refilled
 * from the character's SPM mini list on every Show. InitSelector moves the highlight and
 * description to selectedSkill. Clicking a visible row sets selectedSkill and calls InitSelector
 * again.
 */
using UnityEngine;


public class PanelCharacterSkills : PanelCharacters
{
	/// <summary>
	/// Parallel arrays with one entry per row, SKILLS_NO_SKILLS_DISPLAYABLE long; row i shows entry
	/// i of the sorted list.
	/// </summary>
	private ScreenSprite[] bg;
	private FontBasic[] fontSkill;
	private FontBasic[] fontLvl;
	private FontBasic fontDescription;
	
	private ScreenSprite spriteSelector;

	private bool flagSubInitialized;

	/// <summary>
	/// Index into spmMiniList of the highlighted row; it is used only while noOfSkills is above
	/// zero.
	/// </summary>
	private int selectedSkill;
	private int noOfSkills;

	private SPMMiniList spmMiniList;
	public void Show(SystemRegistry reg, Char chr, FlexList _ringVector, GUICallbackDelegate callbackFunction)
	{
		base.Show(reg, chr, _ringVector, callbackFunction);
		tabCharacter.SetFrameSequence(PanelCharacters.TAB_SKILLS);

		if (!flagSubInitialized)
		{
			this.CreateEntriesDerived();
			flagSubInitialized = true;
		}
		this.InitEntriesDerived(chr);

		// InitEntriesDerived has already set this to 0 and placed the selector, so the value
		// matches the drawn highlight.
		this.selectedSkill = 0;
		
	}

	private void CreateEntriesDerived()
	{
		// Row i's background is at y = 0.16 + 0.095 * i, with the skill name 0.012 and the level
		// 0.046 below it; e.g. row 2 gives 0.35, 0.362 and 0.396.
		const float COL_1 = 0.16f;
		const float COL_2 = 0.2f;
		const float ROW_1 = 0.16f;
		const float ROW_Z = 0.095f;

		this.bg = new ScreenSprite[Constants.SKILLS_NO_SKILLS_DISPLAYABLE];
		this.fontSkill = new FontBasic[Constants.SKILLS_NO_SKILLS_DISPLAYABLE];
		this.fontLvl = new FontBasic[Constants.SKILLS_NO_SKILLS_DISPLAYABLE];

		for (int i = 0; i < Constants.SKILLS_NO_SKILLS_DISPLAYABLE; i++)
		{
			this.bg[i] = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "skills_bg.png");
			this.bg[i].transform.parent = base.gameObject.transform;
			this.bg[i].SetPosition(COL_1, ROW_1 + ROW_Z * i, -0.5f);

			this.fontSkill[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
			this.fontSkill[i].transform.parent = base.gameObject.transform;
			this.fontSkill[i].SetPosition(COL_2, ROW_1 + 0.012f + ROW_Z * i, Constants.POS_Z_FRONT_UI);

			this.fontLvl[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.00f);
			this.fontLvl[i].transform.parent = base.gameObject.transform;
			this.fontLvl[i].SetPosition(COL_2, ROW_1 + 0.046f + ROW_Z * i, Constants.POS_Z_FRONT_UI);
		}

		// The selector and description are positioned only in InitSelector.
		this.spriteSelector = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "skills_selected_bg.png");
		this.spriteSelector.transform.parent = base.gameObject.transform;

		this.fontDescription = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.95f);
		this.fontDescription.transform.parent = base.gameObject.transform;
		this.fontDescription.SetColorMaterial(GameConfiguration.COLOR_GREEN);
	}

	/// <summary>
	/// Expects at most SKILLS_NO_SKILLS_DISPLAYABLE list entries, since entry i is written straight
	/// into row i.
	/// </summary>
	protected override void InitEntriesDerived(Char chr)
	{
		this.spmMiniList = chr.GetSPMMiniList();
		// Sorted before use so row order and the selectedSkill indexes match the list that
		// InitSelector reads.
		this.spmMiniList.SortLvAsc();
		this.noOfSkills = this.spmMiniList.Count;
		this.selectedSkill = 0;

		int i = 0;
		foreach (SPMMini spmMini in this.spmMiniList)
		{
			this.bg[i].SetActive(true);
			this.fontSkill[i].SetActive(true);
			this.fontLvl[i].SetActive(true);

			SPM spm = spmMini.GetSPM();
			// Skills within the character's level are colored green if passive and white
			// otherwise; skills above it are grey, with a grey level.
			if (chr.GetLvl() >= spmMini.reqLvl)
			{ 
				if (spmMini.GetSPM().IsPassiveSkill())
				{
					this.fontSkill[i].SetColorMaterial(GameConfiguration.COLOR_GREEN);
				}
				else
				{
					this.fontSkill[i].SetColorMaterial(GameConfiguration.COLOR_WHITE);
				}
				this.fontLvl[i].SetColorMaterial(GameConfiguration.COLOR_WHITE);
			}
			else
			{
				this.fontSkill[i].SetColorMaterial(GameConfiguration.COLOR_GREY);
				this.fontLvl[i].SetColorMaterial(GameConfiguration.COLOR_GREY);
			}

			if (spm.IsPassiveSkill())
			{
				this.fontSkill[i].SetText(spm.GetName() + " (Passive)");
			}
			else
			{
				this.fontSkill[i].SetText(spm.GetName() + " (" + spm.GetSP() + " SP)");
			}
			this.fontLvl[i].SetText("Lv." + spmMini.reqLvl);
			i++;
		}
		// Rows past the last skill are hidden; OnClicked tests only the first noOfSkills rows, so
		// these rows cannot be selected either.
		for (i = this.noOfSkills; i < Constants.SKILLS_NO_SKILLS_DISPLAYABLE; i++)
		{ 
			this.bg[i].SetActive(false);
			this.fontSkill[i].SetActive(false);
			this.fontLvl[i].SetActive(false);
		}
		InitSelector();
	}

	private void InitSelector()
	{
		// With no skills there is nothing to highlight or describe, so both are hidden.
		if (this.noOfSkills == 0)
		{ 
			this.spriteSelector.SetActive(false);
			this.fontDescription.SetActive(false);
		}
		else
		{ 
			this.spriteSelector.SetActive(true);
			this.fontDescription.SetActive(true);
			// Uses the same row formula as the backgrounds; e.g. selected skill 1 goes to y 0.255,
			// at z -1.5.
			this.spriteSelector.SetPosition(0.16f, 0.16f + 0.095f * this.selectedSkill, -1.5f);

			SPMMini spmMini = (SPMMini)this.spmMiniList[this.selectedSkill];
			this.fontDescription.SetText(spmMini.GetSPM().GetDescription(), 
			                             Constants.WHITE_POPUP_FRAME_WIDTH, 0);
			this.fontDescription.SetPosition(0.174f, Constants.SKILL_DESC_POS_Y, Constants.POS_Z_FRONT_UI);
		}
	}

	protected override void OnClicked(Vector3 mousePosition)
	{

		// If more than one row is hit, the last one wins.
		for (int i = 0; i < this.noOfSkills; i++)
		{
			if (this.bg[i].HitTest(mousePosition) )
			{ 
				selectedSkill = i;
				this.InitSelector();
			}
		}
	}
}

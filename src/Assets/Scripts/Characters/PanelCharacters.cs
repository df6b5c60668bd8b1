/*
 * Abstract base for a family of character screens that share a background, a tab strip, left and
 * right arrows and a header showing the portrait, elite mark, faction, race, name, class,
 * experience bar and gold. Show stores the registry, character, ring list and callback, builds the
 * widgets on first use, fills them from the character and activates the panel. While the game's
 * character-panel input flag is on, Update turns each released click into one action: a tab switch
 * to a sibling panel, a step through the ring list, a return of -1 to the callback, or a subclass
 * OnClicked call.
 */
using UnityEngine;

public abstract class PanelCharacters : MonoBehaviour
{
	private ScreenSprite background;

	private Button btnClose;
	private Button btnToggle;
	protected ScreenSprite tabCharacter;
	private Button btnArrowRight;
	private Button btnArrowLeft;

	private ScreenSprite spriteCharacter;
	private ScreenSprite spriteEliteMark;
	private ScreenSprite spriteProgressFrame;
	private ScreenSprite spriteProgressBar;

	private FontBasic fontFaction;
	private FontBasic fontRace;
	private FontBasic fontName;
	private FontBasic fontClass;
	private FontBasic fontExp;
	private FontBasic fontGold;

	/// <summary>
	/// Called with -1 by ReturnResult, and passed unchanged to whichever sibling panel a tab switch
	/// opens.
	/// </summary>
	private GUICallbackDelegate callInputHandler;

	protected SystemRegistry mReg;

	private bool flagInitialized = false;

	/// <summary>
	/// One-frame sequences for tabCharacter: frame 0, 1 and 2 stand for stats, inventory and
	/// skills, and ToggleButton reads the frame back with the same meaning.
	/// </summary>
	protected static int[] TAB_STATS = new int[] {0};
	protected static int[] TAB_INV = new int[] {1};
	protected static int[] TAB_SKILLS = new int[] {2};

	/// <summary>
	/// Character on display; arrow navigation replaces it, GetLastVisitedChar returns it and tab
	/// switches hand it to the sibling panel.
	/// </summary>
	protected Char charPanelCalledFor;

	protected FlexList ringVector;

	public void Show(SystemRegistry reg, Char chr, FlexList _ringVector, GUICallbackDelegate callbackFunction)
	{
		mReg = reg;
		charPanelCalledFor = chr;
		ringVector = _ringVector;
		// charPanelCalledFor keeps the argument as passed, while the local chr becomes whatever
		// SetElementAnchor returns, and that returned element is what gets drawn.
		chr = ringVector.SetElementAnchor(chr) as Char;

		// Widgets are built only on the first Show; later calls reuse them and only refresh their
		// contents.
		if (!flagInitialized)
		{
			CreateEntries(chr);
			flagInitialized = true;
		}

		InitEntries(chr);

		this.gameObject.SetActive(true);

		MouseController.Reset();

		// The callback is stored last; ReturnResult and the SwitchTo methods use it.
		callInputHandler = callbackFunction;
	}

	private void CreateEntries (Char chr)
	{
		background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = this.gameObject.transform;
		background.SetPosition(0.0f, 0.0f, 0);
		background.name = "Background";

		// 3x1 sheet holding one frame per tab.
		tabCharacter = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 3, 1, "ta1.png");
		tabCharacter.transform.parent = this.gameObject.transform;
		tabCharacter.SetPosition(0.015f, 0.116f, -1.0f);
		tabCharacter.name = "Tab Item Types";

		btnClose = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnClose.transform.parent = this.gameObject.transform;
		btnClose.SetText("Close");
		btnClose.SetPosition(0.719f, 0.8805f, -1);
		btnClose.name = "Button Close";

		btnToggle = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
		btnToggle.transform.parent = this.gameObject.transform;
		btnToggle.SetText("Toggle");
		btnToggle.SetPosition(0.000f, 0.8805f, -1);
		btnToggle.name = "Button Toggle";

		btnArrowRight = mReg.factory.CreateButton (mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_right.png", 1.0f);
		btnArrowRight.transform.parent = this.gameObject.transform;
		btnArrowRight.SetPosition (0.800f, 0.730f, -1.0f);
		btnArrowRight.name = "Button Right";

		btnArrowLeft = mReg.factory.CreateButton (mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_left.png", 1.0f);
		btnArrowLeft.transform.parent = this.gameObject.transform;
		btnArrowLeft.SetPosition (-0.008f, 0.730f, -1.0f);
		btnArrowLeft.name = "Button Left";

		spriteProgressFrame = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1, 1, "progress_frame.png");
		spriteProgressFrame.transform.parent = this.gameObject.transform;
		spriteProgressFrame.SetPosition(0.35f, 0.086f, -0.6f);
		spriteProgressFrame.name = "Progress Frame";

		spriteProgressBar = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1, 1, "progress_bar.png");
		spriteProgressBar.transform.parent = this.gameObject.transform;
		spriteProgressBar.SetPosition(0.35f, 0.086f, -0.8f);
		spriteProgressBar.name = "Progress bar";

		// A null character falls back to a fixed image; InitEntries swaps the material for the
		// class image on every refresh anyway.
		if (chr == null)
		{
			spriteCharacter = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 4, "ch_peasant.png", 0.9f);
		}
		else
		{
			spriteCharacter = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 4, 4, CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName, 0.9f);
		}
		spriteCharacter.transform.parent = this.gameObject.transform;
		spriteCharacter.SetPosition(0.145f, 0.005f, -1.0f);
		// The portrait sheet is 4x4 frames, and only frame 7 is ever shown.
		spriteCharacter.SetFrameSequence (new int[] {7});

		spriteEliteMark = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 2, 1, "elite.png", 0.9f);
		spriteEliteMark.transform.parent = this.gameObject.transform;
		// The elite mark shares the portrait's origin; its z of -1.5 layers it against the
		// portrait's -1.0.
		spriteEliteMark.SetPosition(spriteCharacter.GetX(), spriteCharacter.GetY(),  -1.5f);
		spriteEliteMark.name = "Elite mark";

		fontFaction = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.68f);
		fontFaction.transform.parent = this.gameObject.transform;
		fontFaction.SetPosition(0.018f, 0.01f, -1.0f);
		fontFaction.name = "Faction";

		fontRace = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.68f);
		fontRace.transform.parent = this.gameObject.transform;
		fontRace.SetColorMaterial(GameConfiguration.COLOR_GREY);
		fontRace.SetPosition(0.018f, 0.035f, -1.0f);
		fontRace.name = "Race";

		fontName = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontName.transform.parent = this.gameObject.transform;
		fontName.SetPosition(0.35f, 0.01f, -1.0f);
		fontName.name = "Name";

		fontClass = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontClass.transform.parent = this.gameObject.transform;
		fontClass.SetPosition(0.35f, 0.045f, -1.0f);
		fontClass.name = "Class";

		// fontExp gets no position here because InitEntries centres it each time from its current
		// text width.
		fontExp = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 0.885f);
		fontExp.transform.parent = this.gameObject.transform;
		fontExp.name = "Exp";

		fontGold = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
		fontGold.transform.parent = this.gameObject.transform;
		fontGold.SetColorMaterial(GameConfiguration.COLOR_TEXT);
		fontGold.SetPosition(0.730f, 0.010f, -1.0f);
		fontGold.name = "Gold";
	}

	protected void InitEntries(Char chr)
	{
		// Swapping only the material lets the single portrait sprite show any character class.
		spriteCharacter.ChangeMaterial(mReg.factory.GetMaterial(CharFactory.GetCharClassSpecification(mReg, chr.GetClassId()).classImageName));

		// Show elite mark
		if (chr.GetEliteLvl () > 0)
		{
			spriteEliteMark.SetActive(true);
			// Above TOP_ELITE_LVL the mark shows frame 1; otherwise new int[1] is the sequence
			// {0}, so it shows frame 0.
			if (chr.GetEliteLvl () > Char.TOP_ELITE_LVL)
			{
				spriteEliteMark.SetFrameSequence(new int[] {1});
			}
			else
			{
				spriteEliteMark.SetFrameSequence(new int[1]);
			}
		}
		else
		{
			spriteEliteMark.SetActive(false);
		}

		fontName.SetText (chr.GetFirstName());

		fontFaction.SetText (Faction.GetName(chr.GetFaction()));
		fontRace.SetText (CharConstants.RACE[chr.GetRace()]);
		fontClass.SetText (chr.GetClassName() + " Lv." + chr.GetLvl());

		fontExp.SetText ("Exp " + chr.GetExp () + "%");
		// Centres the text on the frame width: x = 0.34 + (frameWidth - textWidth) / 2; with frame
		// 0.30 and text 0.10 that is 0.34 + 0.10 = 0.44.
		fontExp.SetPosition (0.34f + (spriteProgressFrame.GetWidthInScreenSpace() -fontExp.GetWidthInScreenSpace())/2.0f, 0.09f, -1.0f);
		// Experience is read as a percentage: 45 fills 0.45 of the bar.
		spriteProgressBar.SetFillRateHorizontally(chr.GetExp() / 100.0f);

		// Gold comes from a static call on Char, so it stays the same when the arrows change
		// characters.
		fontGold.SetText ("Gold: " + Char.GetGold ());

		fontName.SetColorMaterial(Faction.GetColor(chr.GetFaction()));
		fontFaction.SetColorMaterial(Faction.GetColor(chr.GetFaction()));
		fontClass.SetColorMaterial(Faction.GetColor(chr.GetFaction()));
	}

	/// <summary>
	/// Cycles stats to inventory to skills and back to stats, based on the tab frame currently
	/// shown.
	/// </summary>
	private void ToggleButton()
	{
		if (tabCharacter.GetFrame() == 0)
		{
			SwitchToInv();
		}
		else if (tabCharacter.GetFrame() == 1)
		{
			SwitchToSkills();
		}
		else
		{
			SwitchToStats();
		}
	}

	/// <summary>
	/// Skipped if the stats panel is already active. Otherwise this panel is hidden first, and the
	/// target is shown with the same character, ring and callback, so the eventual result still
	/// reaches the original caller.
	/// </summary>
	protected void SwitchToStats()
	{
		if (mReg.game.panelCharacterStats.gameObject.activeInHierarchy)
		{
			return;
		}
		
		this.gameObject.SetActive(false);
		tabCharacter.SetFrameSequence(TAB_STATS);
		mReg.game.panelCharacterStats.SetActive (true);
		mReg.game.panelCharacterStats.Show (mReg, charPanelCalledFor, ringVector, callInputHandler);
	}

	protected void SwitchToInv()
	{
		if (mReg.game.panelCharacterInv.gameObject.activeInHierarchy)
		{
			return;
		}
		
		this.gameObject.SetActive(false);
		tabCharacter.SetFrameSequence (TAB_INV);
		mReg.game.panelCharacterInv.SetActive (true);
		mReg.game.panelCharacterInv.Show (mReg, charPanelCalledFor, ringVector, callInputHandler);
	}

	protected void SwitchToSkills()
	{
		if (mReg.game.panelCharacterSkills.gameObject.activeInHierarchy)
		{
			return;
		}

		this.gameObject.SetActive(false);
		tabCharacter.SetFrameSequence (TAB_SKILLS);
		mReg.game.panelCharacterSkills.SetActive (true);
		mReg.game.panelCharacterSkills.Show (mReg, charPanelCalledFor, ringVector, callInputHandler);
	}

	public void SetActive(bool flag)
	{
		this.gameObject.SetActive(flag);
	}

	public Char GetLastVisitedChar()
	{
		return charPanelCalledFor;
	}

	/// <summary>
	/// Runs every frame but does nothing unless the game enables character-panel input. The checks
	/// run in order, and only the first match acts, so the tab and arrows take priority over the
	/// game buttons and the subclass.
	/// </summary>
	private void Update()
	{
		if (!mReg.game.isCharPanelInputActive)
		{
			return;
		}
		
		if (MouseController.IsButtonReleased())
		{
			if (tabCharacter.HitTest (Input.mousePosition))
			{
				// The tab strip is split by pixel height scaled by scaleY. With scaleY 1.0, y 700
				// selects stats, y 400 selects skills and y 600 selects inventory.
				if (Input.mousePosition.y >= (668 * mReg.scaleY))
				{
					SwitchToStats();
				}
				else if (Input.mousePosition.y <= (486 * mReg.scaleY))
				{
					SwitchToSkills();
				}
				else
				{
					SwitchToInv();
				}
			}
			else if (btnArrowRight.HitTest (Input.mousePosition))
			{
				// Arrows step the ring list and refresh both the shared header and the subclass
				// content for the new character.
				charPanelCalledFor = ringVector.NextElement() as Char;
				InitEntries(charPanelCalledFor);
				InitEntriesDerived(charPanelCalledFor);
			}
			else if (btnArrowLeft.HitTest (Input.mousePosition))
			{
				charPanelCalledFor = ringVector.PrevElement() as Char;
				InitEntries(charPanelCalledFor);
				InitEntriesDerived(charPanelCalledFor);
			}
			else if (mReg.game.IsRightButtonPressed(Input.mousePosition))
			{
				ReturnResult(-1);
			}
			else if (mReg.game.IsLeftButtonPressed(Input.mousePosition))
			{
				ToggleButton();
			}
			else
			{
				OnClicked(Input.mousePosition);
			}
		}
	}

	/// <summary>
	/// In this class it is called only after arrow navigation; Show calls InitEntries alone.
	/// </summary>
	protected abstract void InitEntriesDerived(Char chr);

	protected abstract void OnClicked(Vector3 mousePosition);

	/// <summary>
	/// Hides the panel before invoking the callback.
	/// </summary>
	private void ReturnResult(int result)
	{
		this.gameObject.SetActive(false);
		callInputHandler(result);
	}
}

/*
 * Shows a mission briefing: scene number, spawn level, title, description, victory and defeat
 * conditions, and up to six rewards. Show stores its arguments, creates the fonts on its first
 * call and then has InitEntries fill and position them. Layout flows downward: each block is
 * placed below the measured height of the block above it. Any mouse release ends the panel,
 * returning -1 on a right click when cancelling is enabled and otherwise fading and returning the
 * scene id. ReturnResult does not hide the panel; the caller does that through SetActive.
 */
using UnityEngine;

/// <summary>
/// Diese Klasse stellt die Bilschirmseite für die Beschreibung einer Mission
/// bereit und ist mit Fontklasse und Bildklasse ausgestattet.
/// </summary>

public class PanelMissionDescription : MonoBehaviour
{
    /// <summary>
    /// Size of the fixed reward-line pool; rewards past the sixth are not shown.
    /// </summary>
    private const int MAX_REWARDS = 6;

    // Panel view objects
    private ScreenSprite background;
    private Button btnCancel;

    private FontBasic fontScenarioId;
    private FontBasic fontSpawnLvl;
    private FontBasic fontTitle;
    private FontBasic fontDescription;
    private FontBasic fontVictoryHeader;
    private FontBasic fontVictory;
    private FontBasic fontDefeatHeader;
    private FontBasic fontDefeat;
    private FontBasic fontRewardHeader;
    private FontBasic[] fontRewards;

    // Parameter & internal logic
    private GUICallbackDelegate callInputHandler;
    private SystemRegistry mReg;
    private bool flagInitialized = false;
    /// <summary>
    /// These fields keep the Show arguments for InitEntries, which runs on every Show.
    /// </summary>
    private int scenId;
    private int spawnLvl;
    private string scenTitle;
    private string scenDescription;
    private FlexList victoryDescriptions;
    private FlexList defeatDescriptions;
    private FlexList rewards;
    private bool cancelEnabled;

    #region Konstruktor

    // ************************************************************************
    // Panel lifetime management.
    // ************************************************************************

    /// <summary>
    /// Initializes a new instance of the panel class.
    /// </summary>
    public PanelMissionDescription()
    {
    }

    #endregion

    #region Methoden

    // *************************************************************************
    //
    //  INIT THIS PANEL
    //  no need to destroy the panel after closing it. it will be set visible
    //  when needed and mustn't be called new whenever input is needed.
    //
    // ************************************************************************
    /// <summary>
    /// Turns panel on.
    /// </summary>
    /// <param name="reg">Registry instance.</param>
    /// <param name="callbackFunction">Callback function.</param>
    public void Show(
        SystemRegistry reg, GUICallbackDelegate callbackFunction,
        string _campaignId, int _scenId, int _spawnLvl,
        string _scenTitle, string _scenDescription,
        FlexList _victoryDescriptions, FlexList _defeatDescriptions, FlexList _rewards,
        bool _cancelEnabled)
    {
        mReg = reg;

        scenId = _scenId;
        spawnLvl = _spawnLvl;
        scenTitle = _scenTitle;
        scenDescription = _scenDescription;
        victoryDescriptions = _victoryDescriptions;
        defeatDescriptions = _defeatDescriptions;
        rewards = _rewards;
        cancelEnabled = _cancelEnabled;

        // A spawn level of 0 is replaced by the allies' average level, and that level is what the
        // "Lv." label shows.
        if (spawnLvl == 0)
            spawnLvl = reg.allyPool.GetAverageLvl();

        // First time? Create all required menu items.
        if (!flagInitialized)
        {
            // The fonts are created on the first Show only; later calls just refill and move them.
            CreateEntries();
            flagInitialized = true;
        }

        // Every Show re-lays out the whole page, because the text heights change with the content.
        InitEntries();

        gameObject.SetActive(true);

        // Clears mouse state so the release that opened the panel does not close it at once in
        // Update.
        MouseController.Reset();

        callInputHandler = callbackFunction;
    }

    //********************** Creator Functions *************************

    private void CreateEntries()
    {
        // Each object is parented to the panel's GameObject so that SetActive(false) hides all of
        // them.
        background = mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
        background.transform.parent = gameObject.transform;
        background.SetPosition(0.0f, 0.0f, 0.0f);
        background.name = "Background";

        btnCancel = mReg.factory.CreateButton(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "btn_small.png", 1.0f);
        btnCancel.SetText("Cancel");
        btnCancel.transform.parent = gameObject.transform;
        btnCancel.SetPosition(0.719f, 0.8805f, -1.0f);
        btnCancel.name = "Button Cancel";

        fontScenarioId = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontScenarioId.transform.parent = gameObject.transform;
        fontScenarioId.SetColorMaterial(GameConfiguration.COLOR_WHITE);

        fontSpawnLvl = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontSpawnLvl.transform.parent = gameObject.transform;
        fontSpawnLvl.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontTitle = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.2f);
        fontTitle.transform.parent = gameObject.transform;
        fontTitle.SetColorMaterial(GameConfiguration.COLOR_WHITE);

        fontDescription = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontDescription.transform.parent = gameObject.transform;
        fontDescription.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontVictoryHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
        fontVictoryHeader.transform.parent = gameObject.transform;
        // The three headers get fixed text here and no color material, unlike the body fonts.
        fontVictoryHeader.SetText("Victory:");

        fontVictory = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontVictory.transform.parent = gameObject.transform;
        fontVictory.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontDefeatHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
        fontDefeatHeader.transform.parent = gameObject.transform;
        fontDefeatHeader.SetText("Defeat:");

        fontDefeat = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
        fontDefeat.transform.parent = gameObject.transform;
        fontDefeat.SetColorMaterial(GameConfiguration.COLOR_TEXT);

        fontRewardHeader = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
        fontRewardHeader.transform.parent = gameObject.transform;
        fontRewardHeader.SetText("Reward:");

        // Six reward fonts are created up front and reused; unused ones get empty text in
        // InitEntries.
        fontRewards = new FontBasic[MAX_REWARDS];
        for (int i = 0; i < MAX_REWARDS; ++i)
        {
            fontRewards[i] = mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.0f);
            fontRewards[i].transform.parent = gameObject.transform;
            fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_TEXT);
        }
    }

    private void InitEntries()
    {
        // The cancel button is shown only when right-click cancelling is enabled, matching the
        // check in Update.
        if (cancelEnabled)
            btnCancel.SetActive(true);
        else
            btnCancel.SetActive(false);

        fontScenarioId.SetText("Scene " + scenId);
        fontScenarioId.SetPosition(fontScenarioId.GetCenterX(), 0.02f, -1.0f);



        fontSpawnLvl.SetText("Lv." + spawnLvl);
        fontSpawnLvl.SetPosition(0.85f, 0.02f, -1.0f);

        fontTitle.SetText(scenTitle);
        fontTitle.SetPosition(fontTitle.GetCenterX(), 0.06f, -1.0f);

        fontDescription.SetText(scenDescription, 0.73f, 0.0f);
        fontDescription.SetPosition(0.14f, 0.13f, -1.0f);

        // Vertical flow: each header goes 0.04 below the previous block's bottom (its Y plus its
        // height), and its body 0.01 below the header.
        fontVictoryHeader.SetPosition(0.14f, fontDescription.GetY() + fontDescription.GetHeightInScreenSpace() + 0.04f, -1.0f);

        string strVictory = string.Empty;
        for (int i = 0; i < victoryDescriptions.Count; i++)
        {
            // Conditions are joined with a '^' between them and none at the end, e.g. ["A", "B"]
            // becomes "A^B".
            strVictory += (string)victoryDescriptions[i];

            if (i + 1 != victoryDescriptions.Count)
                strVictory += '^';
        }
        fontVictory.SetText(strVictory, 0.70f, 0.01f);
        fontVictory.SetPosition(0.14f, fontVictoryHeader.GetY() + fontVictoryHeader.GetHeightInScreenSpace() + 0.01f, -1.0f);

        fontDefeatHeader.SetPosition(0.14f, fontVictory.GetY() + fontVictory.GetHeightInScreenSpace() + 0.04f, -1.0f);

        string strDefeat = string.Empty;
        for (int i = 0; i < defeatDescriptions.Count; i++)
        {
            strDefeat += (string)defeatDescriptions[i];

            if (i + 1 != defeatDescriptions.Count)
                strDefeat += '^';
        }
        fontDefeat.SetText(strDefeat, 0.70f, 0.01f);
        fontDefeat.SetPosition(0.14f, fontDefeatHeader.GetY() + fontDefeatHeader.GetHeightInScreenSpace() + 0.01f, -1.0f);

        fontRewardHeader.SetPosition(0.14f, fontDefeat.GetY() + fontDefeat.GetHeightInScreenSpace() + 0.04f, -1.0f);

        float yPos = fontRewardHeader.GetY() + fontRewardHeader.GetHeightInScreenSpace() + 0.01f;
        // An empty reward list gets "None" added to the passed-in list itself, so a caller reusing
        // that list keeps the entry.
        if (rewards.Count == 0)
            rewards.Add("None");

        for (int i = 0; i < MAX_REWARDS; ++i)
        {
            if (i < rewards.Count) 
            {
                string value = (string)rewards[i];
				// A reward containing "@L" is drawn purple and one containing "@R" blue, with the
				// first two characters dropped, e.g. "@LSword" becomes "Sword"; the color is set
				// again each time because the fonts are reused.
				if (value.Contains("@L"))
				{
					fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_PURPLE);
					value = value.Substring(2);
				}
				else if (value.Contains("@R"))
				{
					fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_BLUE);
					value = value.Substring(2);
				}
                else
                {
                    fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_TEXT);
                }

                fontRewards[i].SetText(value);
            }
            else
                fontRewards[i].SetText(string.Empty);

            // Each reward line is placed at yPos, which then moves down by that line's own height.
            fontRewards[i].SetPosition(0.14f, yPos, -1.0f);
            yPos += fontRewards[i].GetHeightInScreenSpace();
        }
    }

    // Mouse position check against active areas
    void Update()
    {
        // Any button release closes the panel; there is no hit test against the cancel button.
        if (MouseController.IsButtonReleased())
        {
            // right click handling
            if (cancelEnabled && mReg.game.IsRightButtonPressed(Input.mousePosition))
            {
                // A right click cancels only when cancelEnabled; otherwise it falls through and
                // accepts like any other click.
                ReturnResult(-1);
                return;
            }

            // A fade is started and the scene id is returned as the accepted result.
            mReg.fader.FadeIn();
            ReturnResult(scenId);
        }
    }

    // callback function and close
    void ReturnResult(int result)
    {
        // The panel stays visible after the handler runs; the caller hides it with SetActive.
        callInputHandler(result);
    }

    public void SetActive(bool flag)
    {
        gameObject.SetActive(flag);
    }

    #endregion
}

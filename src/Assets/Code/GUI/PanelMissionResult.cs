/*
 * Shows a full-screen mission result panel with the scene number, title, description, optional
 * hints and up to six rewards. Show stores the data, builds the display objects on the first call
 * only, and then lays them out again on every call through InitEntries. While the panel is up it
 * hides the quick-info panel and the HUD. Update later releases the main update block when the
 * mouse button is released.
 */
using UnityEngine;

public class PanelMissionResult : MonoBehaviour
{
	/// <summary>
	/// Fixed number of reward font slots; rewards past this index are not displayed.
	/// </summary>
	private const int MAX_REWARDS = 6;

	private ScreenSprite background;
	private FontBasic fontScenarioId;
	private FontBasic fontTitle;
	private FontBasic fontDescriptionHeader;
	private FontBasic fontDescription;
	private FontBasic fontHintsHeader;
	private FontBasic fontHints;
	private FontBasic fontRewardHeader;
	private FontBasic [] fontRewards;


	private SystemRegistry mReg;
	private bool flagInitialized;

	private int scenId;
	private string scenTitle;
	private string descriptionHeader;
	private string descriptionText;
	/// <summary>
	/// Each row holds a label in column 0 and hint text in column 1.
	/// </summary>
	private string [,] hints;
	FlexList rewards;

	
	public void Show(
		SystemRegistry reg,
		int _scenId,
		string _scenTitle,
		string _descriptionHeader,
		string _descriptionText,
		string [,] _hints,
		FlexList _rewards
	)
	{
		mReg = reg;
		mReg.game.panelQuickInfo.SetActive(false);

		scenId = _scenId;
		scenTitle = _scenTitle;
		descriptionHeader = _descriptionHeader;
		descriptionText = _descriptionText;
		hints = _hints;
		rewards = _rewards;
		
		// The fonts and background persist across calls, so later calls only rewrite text, colours
		// and positions.
		if (!flagInitialized) 
		{
			CreateEntries();
			flagInitialized = true;
		}
		InitEntries();
		
		mReg.hud.SetActive(false);
		gameObject.SetActive(true);
		// Clears mouse state so a click that opened the panel is not read as a release in Update.
		MouseController.Reset();		
	}

	private void CreateEntries()
	{
		background = 
			mReg.factory.CreateScreenSprite(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), "bg.png");
		background.transform.parent = gameObject.transform;
		background.SetPosition(0, 0, 0);
		background.name = "Background";

		fontScenarioId = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1);
		fontScenarioId.transform.parent = gameObject.transform;
		fontScenarioId.SetColorMaterial(GameConfiguration.COLOR_WHITE);
		
		fontTitle = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.2f);
		fontTitle.transform.parent = gameObject.transform;
		fontTitle.SetColorMaterial(GameConfiguration.COLOR_WHITE);

		fontDescriptionHeader = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.3f);
		fontDescriptionHeader.transform.parent = gameObject.transform;

		fontDescription = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1f);
		fontDescription.transform.parent = gameObject.transform;
		fontDescription.SetColorMaterial(GameConfiguration.COLOR_TEXT);

		fontHintsHeader = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
		fontHintsHeader.transform.parent = gameObject.transform;
		fontHintsHeader.SetText("Hints");
		
		fontHints = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1f);
		fontHints.transform.parent = gameObject.transform;
		fontHints.SetColorMaterial(GameConfiguration.COLOR_TEXT);
		
		fontRewardHeader = 
			mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1.1f);
		fontRewardHeader.transform.parent = gameObject.transform;
		fontRewardHeader.SetText("Rewards");
		
		// All six slots are made up front; unused ones get empty text in InitEntries instead of
		// being destroyed.
		fontRewards = new FontBasic[MAX_REWARDS];
		for (int i = 0; i < MAX_REWARDS; i++) 
		{
			fontRewards[i] = 
				mReg.factory.CreateScreenFont(mReg, mReg.game.orthoCamera.GetComponent<Camera>(), 1);
			fontRewards[i].transform.parent = gameObject.transform;
			fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_TEXT);
		}
	}
	
	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}
	
	/// <summary>
	/// Every element's Y is taken from the measured bottom of the element above it, so this order
	/// must be kept: description, then hints or rewards, then each reward line.
	/// </summary>
	void InitEntries()
	{
		fontScenarioId.SetText("Scene " + scenId);
		fontScenarioId.SetPosition(fontScenarioId.GetCenterX(), 0.02f, -1.0f);
		
		fontTitle.SetText(scenTitle);
		fontTitle.SetPosition(fontTitle.GetCenterX(), 0.06f, -1.0f);
		
		fontDescriptionHeader.SetText(descriptionHeader, 0.7f, 0);
		fontDescriptionHeader.SetPosition(fontDescriptionHeader.GetCenterX(), 0.15f, -1.0f);
		
		fontDescription.SetText(descriptionText, 0.7f, 0);
		fontDescription.SetPosition(fontDescription.GetCenterX(), 0.2f, -1.0f);
		
		if (hints == null) 
		{
			fontHintsHeader.SetText(string.Empty);
			fontHints.SetText(string.Empty);
		}
		else
		{
			// The header text is restored here because an earlier null-hints call may have blanked
			// it.
			fontHintsHeader.SetText("Hints");
			fontHintsHeader.SetPosition(
				fontHintsHeader.GetCenterX(),
				fontDescription.GetY() +
				fontDescription.GetHeightInScreenSpace() +
				0.04f,
				-1.0f
				);
			
			// Rows are joined with '^' between entries and none after the last; for example
			// {{"1","Stay"},{"2","Go"}} gives "1) Stay^2) Go".
			string hintsStr = string.Empty;
			for (int i = 0; i < hints.GetLength(0); i++) 
			{
				hintsStr += hints[i,0] + ") " + hints[i,1];
				if (i + 1 != hints.GetLength(0)) hintsStr += '^';
			}
			fontHints.SetText(hintsStr, 0.75f, 0.01f);
			fontHints.SetPosition(
				0.14f,
				fontHintsHeader.GetY() +
				fontHintsHeader.GetHeightInScreenSpace() +
				0.01f,
				-1.0f
				);
		}
		
		if (rewards == null)
		{
			fontRewardHeader.SetText(string.Empty);
			for (int i = 0; i < MAX_REWARDS; i++) fontRewards[i].SetText(string.Empty);
		}
		else
		{
			fontRewardHeader.SetText("Rewards");
			// Uses the same Y as the hints header, description bottom plus 0.04.
			fontRewardHeader.SetPosition(
				fontRewardHeader.GetCenterX(),
				fontDescription.GetY() +
				fontDescription.GetHeightInScreenSpace() +
				0.04f,
				-1.0f
				);
			
			float posY = fontRewardHeader.GetY() + fontRewardHeader.GetHeightInScreenSpace() + 0.01f;
			
			// An empty list gets a "None" entry added to the caller's list itself, so one line
			// still shows.
			if (rewards.Count == 0) rewards.Add("None");
			
			for (int i = 0; i < MAX_REWARDS; i++) 
			{
				// Each slot is reset on every call, so fewer rewards than before leave no old text
				// behind.
				if (i >= rewards.Count) 
				{
					fontRewards[i].SetText(string.Empty);
				}
				else
				{
					string str = (string)rewards[i];
					
					// Hack to mark dynamic alert colored changes.
					if (str.Contains("@L"))
					{
						fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_PURPLE);
						str = str.Substring(2);
					}
					else if (str.Contains("@R"))
					{
						fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_BLUE);
						str = str.Substring(2);
					}
					else
					{
						fontRewards[i].SetColorMaterial(GameConfiguration.COLOR_TEXT);
					}
					
					fontRewards[i].SetText(str);
				}
				
				fontRewards[i].SetPosition(fontRewards[i].GetCenterX(), posY, -1.0f);
				// Slots are stacked with no gap; empty slots are still positioned and add their
				// own height.
				posY += fontRewards[i].GetHeightInScreenSpace();
			}
		}
	}
	
	void Update() 
	{
		if (MouseController.IsButtonReleased())
		{
			// Only the game's block flag is cleared here; the panel itself is not hidden.
			mReg.game.flagMainUpdateBlocked = false;
			return;
		}
	}
}

/*
 * Plays the Prologue camp reached after the first battle, either by retreating or by winning, and
 * checks the camp's services through the printed screen and the registry. Both setup helpers
 * assert the state they leave behind (camp map, decision point at (4,2), scenario 0, gold or
 * Bera's level), so a test fails at setup if the path to the camp changes. Each test then taps
 * camp objects by tile and follows menu labels. Gold is read through the static Char.GetGold, with
 * no particular character involved.
 */
using System.Text.RegularExpressions;
using KingsTurn.Host;
using Xunit;

public class CampJobTests
{
	// a new Prologue campaign, retreated from the first battle: the player stands in the camp with 50 gold
	private static Scene ReachCamp(out string screen)
	{
		Scene scene = Play.StartFirstBattle();
		screen = scene.PrintScreen();
		screen = Play.TapLabel(scene, screen, "Menu");
		screen = Play.TapLabel(scene, screen, "Retreat from battle");
		screen = Play.TapLabel(scene, screen, "Yes");
		// Closes the retreat result by its position, then waits before reading the screen.
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("object decision point (4,2)", screen);
		Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
		// After a retreat the player holds 50 gold, the amount BuyMilitarySword starts from.
		Assert.Equal(50, Char.GetGold());
		return scene;
	}

	// First Blood won by Bera's shot at Grosk (his HP set to 1, her experience to 99 so that the kill raises her
	// to Lv.2): the player stands in the camp with the rewards and all six classes hirable
	private static Scene ReachCampAfterVictory(out string screen)
	{
		Scene scene = Play.StartFirstBattle();
		screen = scene.PrintScreen();
		// Registry edits come before the first tap, so that the very next shot kills Grosk and
		// levels Bera.
		scene.GetRegistry().charList.Get(8, 4).SetHP(1);
		scene.GetRegistry().charList.Get(2, 5).SetExp(99);
		TapTile(scene, 2, 5);
		TapTile(scene, 5, 4);
		TapTile(scene, 8, 4);
		screen = TapTile(scene, 8, 4);
		Assert.Contains("You have defeated Grosk.", screen);
		// The first tap closes the victory screen and the second closes the hire notice.
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("available for hire.", screen);
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("object decision point (4,2)", screen);
		// Bera reaches Lv.2, the level that HiredArcherIsTrainedUpToBerasLevel trains the new
		// archer to.
		Assert.Equal(2, scene.GetRegistry().allyPool.GetCharByName("Bera").GetLvl());
		return scene;
	}

	private static string TapTile(Scene scene, int col, int row)
	{
		return Play.Do(scene, "tile " + col + " " + row);
	}

	private static Char Aldric(Scene scene)
	{
		return scene.GetRegistry().allyPool.GetCharByName("Aldric");
	}

	// buys the Military Sword at the merchant and keeps it unused
	private static string BuyMilitarySword(Scene scene, string screen)
	{
		screen = TapTile(scene, 4, 2);
		screen = Play.TapLabel(scene, screen, "Item Merchant");
		Assert.Contains("\"Gold: 50\"", screen);
		// Two taps on the item bring up the purchase question.
		screen = Play.TapLabel(scene, screen, "Military Sword");
		screen = Play.TapLabel(scene, screen, "Military Sword");
		Assert.Contains("Buy Military Sword?", screen);
		screen = Play.TapLabel(scene, screen, "Yes");
		Assert.Contains("Equip Aldric with item?", screen);
		screen = Play.TapLabel(scene, screen, "No");
		// The sword costs 46, leaving 50 - 46 = 4 gold.
		Assert.Equal(50 - 46, Char.GetGold());
		Assert.Contains("\"Gold: 4\"", screen);
		return Play.TapLabel(scene, screen, "Close");
	}

	[Fact]
	public void NextScenarioStartsTheChosenScenario()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = TapTile(scene, 4, 2);
			screen = Play.TapLabel(scene, screen, "Next scenario");
			screen = Play.TapLabel(scene, screen, "First Blood (Lv.1)");
			Assert.Contains("Defeat Grosk.", screen);
			scene.Execute("tap 320 600");
			screen = scene.Execute("wait");

			Assert.Equal(1, scene.GetRegistry().sm.GetScenId());
			Assert.Contains("== battlefield 8x8", screen);
			Assert.Contains("enemy Grosk the Bandit", screen);
			Assert.Contains("ally Aldric the Fighter (2,4)", screen);
			Assert.Contains("ally Bera the Archer (2,5)", screen);
			Play.SkipDialogue(scene);
			screen = scene.Execute("wait");
			Assert.DoesNotContain("Error", screen);
			screen = Play.TapLabel(scene, screen, "Menu");
			Assert.Contains("Retreat from battle", screen);
		}
	}

	[Fact]
	public void BoughtItemIsEquippedFromTheInventory()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = BuyMilitarySword(scene, screen);
			screen = Play.TapLabel(scene, screen, "Equip items");
			// equip_bg is tapped by its sprite name; this opens Aldric's sword list.
			screen = Play.TapLabel(scene, screen, "equip_bg");
			Assert.Contains("Aldric - Equipable Swords", screen);
			screen = Play.TapLabel(scene, screen, "Military Sword");
			screen = Play.TapLabel(scene, screen, "Military Sword");

			Assert.Equal("Military Sword", Aldric(scene).GetEquippedItem(Item.CATALOG_ID_ALL_WEAPONS).name);
		}
	}

	/// <summary>
	/// Reads the y of the slider's box from the printed line "sprite scroll slider [x,y ...";
	/// int.Parse throws when no slider is printed, because the group is then empty.
	/// </summary>
	private static int SliderY(string screen)
	{
		return int.Parse(Regex.Match(screen, "sprite scroll slider \\[\\d+,(\\d+) ").Groups[1].Value);
	}

	[Fact]
	public void MerchantListScrollsByADragAndThenTheWheelFromWhereTheDragLeftIt()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = TapTile(scene, 4, 2);
			screen = Play.TapLabel(scene, screen, "Item Merchant");
			// A downward drag scrolls the list; one wheel step of -1 then lowers the slider's y by
			// 20 from where the drag left it.
			screen = Play.Do(scene, "drag 300 300 300 600");
			int y = SliderY(screen);
			screen = Play.Do(scene, "wheel -1");
			Assert.Equal(y - 20, SliderY(screen));
		}
	}

	[Fact]
	public void UnusedItemIsSoldInTheItemManager()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = BuyMilitarySword(scene, screen);
			screen = Play.TapLabel(scene, screen, "Manage unused items");
			Assert.Contains("1 unused items    Gold: 4", screen);
			// An item sells for 30% of its price with integer division: 46 * 30 / 100 = 13, so
			// gold rises from 4 to 17.
			Assert.Contains("text \"" + 46 * 30 / 100 + "\"", screen);
			screen = Play.TapLabel(scene, screen, "Military Sword");
			screen = Play.TapLabel(scene, screen, "Military Sword");
			Assert.Contains("Sell Military Sword?", screen);
			screen = Play.TapLabel(scene, screen, "Yes");

			Assert.Equal(4 + 46 * 30 / 100, Char.GetGold());
			Assert.Contains("0 unused items", screen);
		}
	}

	[Fact]
	public void HiredArcherIsTrainedUpToBerasLevel()
	{
		string screen;
		using (Scene scene = ReachCampAfterVictory(out screen)) {
			CharPool pool = scene.GetRegistry().allyPool;
			int gold = Char.GetGold();
			screen = TapTile(scene, 4, 2);
			screen = Play.TapLabel(scene, screen, "Mercenaries");
			// After the victory, all six classes can be hired.
			Assert.Contains("6 merc type(s) can be hired.", screen);
			screen = Play.TapLabel(scene, screen, "Archer");
			screen = Play.TapLabel(scene, screen, "Archer");
			Assert.Contains("Hire Archer for 70 gold?", screen);
			screen = Play.TapLabel(scene, screen, "Yes");

			Assert.Equal(gold - 70, Char.GetGold());
			// The pool of Aldric, Bera and Dara grows to 4.
			Assert.Equal(4, pool.GetSize());
			Char archer = null;
			// The new hire is found as the Archer other than Bera.
			foreach (Char c in pool.GetChars()) {
				if (c.GetClassName() == "Archer" && c.GetFirstName() != "Bera") {
					archer = c;
				}
			}
			Assert.Equal(1, archer.GetLvl());

			screen = Play.TapLabel(scene, screen, "Close");
			screen = Play.TapLabel(scene, screen, "Training");
			Assert.Contains("\"" + archer.GetFirstName() + "\"", screen);
			// Training goes up to Bera's Lv.2 for 50, so gold falls by 70 + 50 in total.
			Assert.Contains("Level up to Lv.2 for 50 Gold", screen);
			screen = Play.TapLabel(scene, screen, "Training");
			Assert.Contains("Pay 50 gold for training?", screen);
			screen = Play.TapLabel(scene, screen, "Yes");

			Assert.Equal(2, archer.GetLvl());
			Assert.Equal(gold - 70 - 50, Char.GetGold());
			Assert.Contains("\"Archer Lv.2\"", screen);
		}
	}

	[Fact]
	public void AttributeFocusChangesInTheStats()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = TapTile(scene, 2, 2);
			screen = Play.TapLabel(scene, screen, "Aldric");
			screen = Play.TapLabel(scene, screen, "Aldric");
			Assert.Contains("Attribute focus (green frame)", screen);
			byte focus = Aldric(scene).GetFocussedAttrib();
			// Captures the percentage on the text line that follows the "Crit" label.
			string crit = Regex.Match(screen, "text \"Crit\".*\\n\\s*text \"(\\d+)%\"").Groups[1].Value;

			// Tapping the Crit stat moves the focus there, which changes both the focused
			// attribute and the Crit value, and puts the green frame sprite at 102,534.
			screen = Play.TapLabel(scene, screen, "Crit");

			Assert.NotEqual(focus, Aldric(scene).GetFocussedAttrib());
			Assert.NotEqual(crit, Regex.Match(screen, "text \"Crit\".*\\n\\s*text \"(\\d+)%\"").Groups[1].Value);
			Assert.Matches("sprite stats_selected_bg \\[102,534 ", screen);
		}
	}

	[Fact]
	public void SavedCampLoadsBack()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			// Saves at the object on (3,5) and then spends down to 4 gold; loading the Prologue
			// save at (2,5) has to bring back 50.
			screen = TapTile(scene, 3, 5);
			Assert.Contains("Save game", screen);
			screen = Play.TapLabel(scene, screen, "<empty slot 1>");
			Assert.Contains("object save game (3,5)", screen);
			screen = BuyMilitarySword(scene, screen);
			screen = Play.TapLabel(scene, screen, "Cancel");

			screen = TapTile(scene, 2, 5);
			Assert.Contains("Prologue", screen);
			screen = Play.TapLabel(scene, screen, "Prologue");
			Assert.Contains("You will lose the recent game progess.", screen);
			screen = Play.TapLabel(scene, screen, "Yes");

			Assert.Equal(50, Char.GetGold());
			Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
			Assert.Contains("object load game (2,5)", screen);
		}
	}
}

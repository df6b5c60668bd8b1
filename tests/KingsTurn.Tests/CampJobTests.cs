using System;
using System.IO;
using System.Text.RegularExpressions;
using KingsTurn.Host;
using Xunit;

public class CampJobTests
{
	// a new Prologue campaign in the first battle, the opening dialogue tapped through
	private static Scene StartFirstBlood(out string screen)
	{
		string dir = Path.Combine(Path.GetTempPath(), "kingsturn-tests-" + Guid.NewGuid().ToString("N"));
		Scene scene = Scene.Build(Path.Combine(dir, "data"), null, Path.Combine(dir, "cloud"));
		screen = scene.Execute("wait");
		screen = Tap(scene, screen, "New campaign");
		screen = Tap(scene, screen, "Prologue");
		screen = Tap(scene, screen, "First Blood");
		for (int i = 0; i < 4; i++) {
			scene.Execute("tap 320 194");
			screen = scene.Execute("wait");
		}
		return scene;
	}

	// a new Prologue campaign, retreated from the first battle: the player stands in the camp with 50 gold
	private static Scene ReachCamp(out string screen)
	{
		Scene scene = StartFirstBlood(out screen);
		screen = Tap(scene, screen, "Menu");
		screen = Tap(scene, screen, "Retreat from battle");
		screen = Tap(scene, screen, "Yes");
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("object decision point (4,2)", screen);
		Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
		Assert.Equal(50, Char.GetGold());
		return scene;
	}

	// First Blood won by Bera's shot at Grosk (his HP set to 1, her experience to 99 so that the kill raises her
	// to Lv.2): the player stands in the camp with the rewards and all six classes hirable
	private static Scene ReachCampAfterVictory(out string screen)
	{
		Scene scene = StartFirstBlood(out screen);
		scene.GetRegistry().charList.Get(8, 4).SetHP(1);
		scene.GetRegistry().charList.Get(2, 5).SetExp(99);
		TapTile(scene, 2, 5);
		TapTile(scene, 5, 4);
		TapTile(scene, 8, 4);
		screen = TapTile(scene, 8, 4);
		Assert.Contains("You have defeated Grosk.", screen);
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("available for hire.", screen);
		scene.Execute("tap 320 480");
		screen = scene.Execute("wait");
		Assert.Contains("object decision point (4,2)", screen);
		Assert.Equal(2, scene.GetRegistry().allyPool.GetCharByName("Bera").GetLvl());
		return scene;
	}

	// taps the centre of the text, button or sprite labelled 'label' on the printed screen
	private static string Tap(Scene scene, string screen, string label)
	{
		Match m = Regex.Match(screen, "(\"" + Regex.Escape(label) + "\"|sprite " + Regex.Escape(label) + ") \\[[^\\]]*\\] @(-?\\d+),(-?\\d+)");
		Assert.True(m.Success, label + " is not on the screen:\n" + screen);
		scene.Execute("tap " + m.Groups[2].Value + " " + m.Groups[3].Value);
		return scene.Execute("wait");
	}

	private static string TapTile(Scene scene, int col, int row)
	{
		scene.Execute("tile " + col + " " + row);
		return scene.Execute("wait");
	}

	private static Char Aldric(Scene scene)
	{
		return scene.GetRegistry().allyPool.GetCharByName("Aldric");
	}

	// buys the Military Sword at the merchant and keeps it unused
	private static string BuyMilitarySword(Scene scene, string screen)
	{
		screen = TapTile(scene, 4, 2);
		screen = Tap(scene, screen, "Item Merchant");
		Assert.Contains("\"Gold: 50\"", screen);
		screen = Tap(scene, screen, "Military Sword");
		screen = Tap(scene, screen, "Military Sword");
		Assert.Contains("Buy Military Sword?", screen);
		screen = Tap(scene, screen, "Yes");
		Assert.Contains("Equip Aldric with item?", screen);
		screen = Tap(scene, screen, "No");
		Assert.Equal(50 - 46, Char.GetGold());
		Assert.Contains("\"Gold: 4\"", screen);
		return Tap(scene, screen, "Close");
	}

	[Fact]
	public void NextScenarioStartsTheChosenScenario()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = TapTile(scene, 4, 2);
			screen = Tap(scene, screen, "Next scenario");
			screen = Tap(scene, screen, "First Blood (Lv.1)");
			Assert.Contains("Defeat Grosk.", screen);
			scene.Execute("tap 320 600");
			screen = scene.Execute("wait");

			Assert.Equal(1, scene.GetRegistry().sm.GetScenId());
			Assert.Contains("== battlefield 8x8", screen);
			Assert.Contains("enemy Grosk the Bandit", screen);
		}
	}

	[Fact]
	public void BoughtItemIsEquippedFromTheInventory()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = BuyMilitarySword(scene, screen);
			screen = Tap(scene, screen, "Equip items");
			screen = Tap(scene, screen, "equip_bg");
			Assert.Contains("Aldric - Equipable Swords", screen);
			screen = Tap(scene, screen, "Military Sword");
			screen = Tap(scene, screen, "Military Sword");

			Assert.Equal("Military Sword", Aldric(scene).GetEquippedItem(Item.CATALOG_ID_ALL_WEAPONS).name);
		}
	}

	[Fact]
	public void UnusedItemIsSoldInTheItemManager()
	{
		string screen;
		using (Scene scene = ReachCamp(out screen)) {
			screen = BuyMilitarySword(scene, screen);
			screen = Tap(scene, screen, "Manage unused items");
			Assert.Contains("1 unused items    Gold: 4", screen);
			screen = Tap(scene, screen, "Military Sword");
			screen = Tap(scene, screen, "Military Sword");
			Assert.Contains("Sell Military Sword?", screen);
			screen = Tap(scene, screen, "Yes");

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
			screen = Tap(scene, screen, "Mercenaries");
			Assert.Contains("6 merc type(s) can be hired.", screen);
			screen = Tap(scene, screen, "Archer");
			screen = Tap(scene, screen, "Archer");
			Assert.Contains("Hire Archer for 70 gold?", screen);
			screen = Tap(scene, screen, "Yes");

			Assert.Equal(gold - 70, Char.GetGold());
			Assert.Equal(4, pool.GetSize());
			Char archer = null;
			foreach (Char c in pool.GetChars()) {
				if (c.GetClassName() == "Archer" && c.GetFirstName() != "Bera") {
					archer = c;
				}
			}
			Assert.Equal(1, archer.GetLvl());

			screen = Tap(scene, screen, "Close");
			screen = Tap(scene, screen, "Training");
			Assert.Contains("\"" + archer.GetFirstName() + "\"", screen);
			Assert.Contains("Level up to Lv.2 for 50 Gold", screen);
			screen = Tap(scene, screen, "Training");
			Assert.Contains("Pay 50 gold for training?", screen);
			screen = Tap(scene, screen, "Yes");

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
			screen = Tap(scene, screen, "Aldric");
			screen = Tap(scene, screen, "Aldric");
			Assert.Contains("Attribute focus (green frame)", screen);
			byte focus = Aldric(scene).GetFocussedAttrib();
			string crit = Regex.Match(screen, "text \"Crit\".*\\n\\s*text \"(\\d+)%\"").Groups[1].Value;

			screen = Tap(scene, screen, "Crit");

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
			screen = TapTile(scene, 3, 5);
			Assert.Contains("Save game", screen);
			screen = Tap(scene, screen, "<empty slot 1>");
			Assert.Contains("object save game (3,5)", screen);
			screen = BuyMilitarySword(scene, screen);
			screen = Tap(scene, screen, "Cancel");

			screen = TapTile(scene, 2, 5);
			Assert.Contains("Prologue", screen);
			screen = Tap(scene, screen, "Prologue");
			Assert.Contains("You will lose the recent game progess.", screen);
			screen = Tap(scene, screen, "Yes");

			Assert.Equal(50, Char.GetGold());
			Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
			Assert.Contains("object load game (2,5)", screen);
		}
	}
}

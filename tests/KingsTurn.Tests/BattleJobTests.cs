/*
 * Plays the first battle through the host with scripted command strings ("tap x y", "tile col
 * row", "wait") and checks both the printed screen text and the game's registry state. Each test
 * starts its own scene with Play.StartFirstBattle inside a using block, so the scene is disposed
 * when the test ends. Menu entries and buttons are reached by the fixed screen coordinates in the
 * constants or by labels found in the printed screen. Some tests first change a unit's HP,
 * SP-relevant stats, knockout count or events in the registry, so that a single action reaches the
 * outcome under test.
 */
using KingsTurn.Host;
using Xunit;

// the battle jobs, played in the first battle (Prologue, scene 1 "First Blood"):
// Aldric the Fighter (2,4), Bera the Archer (2,5), Dara the Priest in the barracks (1,6), Grosk and two bandits
public class BattleJobTests
{
	/// <summary>
	/// Screen coordinates of the battle menu button and its entries; a change in the layout moves
	/// these taps off their targets.
	/// </summary>
	private const string MENU = "tap 90 57";
	private const string RIGHT_BUTTON = "tap 550 57";
	private const string MENU_CHARACTER_INFO = "tap 320 864";
	private const string MENU_END_TURN = "tap 320 744";
	private const string MENU_BRIEFING = "tap 320 624";
	private const string MENU_RETREAT = "tap 320 504";
	private const string MENU_EXIT = "tap 320 384";
	/// <summary>
	/// Each tap on the dialogue panel advances the opening dialogue by one line.
	/// </summary>
	private const string DIALOG_PANEL = "tap 320 194";

	/// <summary>
	/// Looks the unit up in the registry's charList by map tile; an empty tile gives null, as the
	/// end-turn test expects.
	/// </summary>
	private static Char CharAt(Scene scene, int x, int y)
	{
		return scene.GetRegistry().charList.Get(x, y);
	}

	[Fact]
	public void OpeningDialogueAdvancesByTapsAndEnds()
	{
		string screen;
		using (Scene scene = Play.StartFirstBattle(out screen)) {
			Assert.Contains("Bandits at the mill! Bera, stay behind me.", screen);

			screen = scene.Execute(DIALOG_PANEL);
			Assert.Contains("Dara waits at the barracks if we need her.", screen);
			screen = scene.Execute(DIALOG_PANEL);
			Assert.Contains("Take everything that shines!", screen);
			scene.Execute(DIALOG_PANEL);

			Assert.False(scene.controller.quickInfoPanel.IsBusy());
		}
	}

	[Fact]
	public void MagnifyZoomsTheMapAndTheBarracksDeploysDara()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			float z = scene.mainCamera.transform.position.z;
			Play.Do(scene, "tap 370 55");
			Assert.True(scene.mainCamera.transform.position.z > z);

			string screen = Play.Do(scene, "tile 1 6");
			Assert.Contains("text \"Dara\"", screen);
			screen = Play.TapLabel(scene, screen, "Dara");
			screen = Play.TapLabel(scene, screen, "Dara");

			Assert.Matches("ally Dara the Priest \\(1,6\\)", screen);
			Assert.True(CharAt(scene, 1, 6).IsAlly());

			// a captured barracks shows its new side
			scene.GetRegistry().objList.SwitchFaction(1, 6);
			Assert.Contains("object enemy barracks (1,6)", scene.PrintScreen());
		}
	}

	[Fact]
	public void BarracksListShowsAnAllyKnockedOutFor100TurnsAsNotAvailableInThisScenario()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			// A knockout count of 100 turns puts Dara's entry in the barracks list as unavailable.
			scene.GetRegistry().allyPool.GetCharByName("Dara").SetTurnsStillKnockedOut(100);
			string screen = Play.Do(scene, "tile 1 6");
			Assert.Contains("text \"Not available in this scenario\"", screen);
		}
	}

	[Fact]
	public void SelectedUnitMovesCancelReturnsItAndStayEndsItsTurn()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Char aldric = CharAt(scene, 2, 4);
			Play.Do(scene, "tile 2 4");
			string screen = Play.Do(scene, "tile 4 4");
			Assert.Contains("ally Aldric the Fighter (4,4)", screen);
			Assert.Contains("button \"Cancel\"", screen);

			screen = Play.Do(scene, RIGHT_BUTTON);
			Assert.Contains("ally Aldric the Fighter (2,4)", screen);

			Play.Do(scene, "tile 2 4");
			screen = Play.Do(scene, "tile 2 4");
			screen = Play.TapLabel(scene, screen, "Stay");
			Assert.True(aldric.HasFinishedTurn());
			Assert.Contains("ally Aldric the Fighter (2,4) HP 40/40 done", screen);
		}
	}

	[Fact]
	public void ArcherShotLowersTheEnemysHPAndEndsHerTurn()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Char bera = CharAt(scene, 2, 5);
			Char bandit = CharAt(scene, 7, 6);
			int hp = bandit.GetHP();
			Play.Do(scene, "tile 2 5");
			Play.Do(scene, "tile 5 5");
			Play.Do(scene, "tile 7 6");
			// The target is tapped twice before the shot resolves.
			string screen = Play.Do(scene, "tile 7 6");

			Assert.True(bandit.GetHP() < hp);
			// The floating number equals the HP lost, so a drop from 18 to 11 would show "-7".
			Assert.Matches("== shown while waiting\n  text \"-" + (hp - bandit.GetHP()) + "\" ", screen);
			Assert.True(bera.HasFinishedTurn());
		}
	}

	[Fact]
	public void AimedShotCostsSPAndLowersTheEnemysHP()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Char bera = CharAt(scene, 2, 5);
			Char bandit = CharAt(scene, 7, 6);
			int hp = bandit.GetHP();
			int sp = bera.GetSP();
			Play.Do(scene, "tile 2 5");
			Play.Do(scene, "tile 5 5");
			// Tapping her own new tile opens her action list, which offers Stay and her skills.
			string screen = Play.Do(scene, "tile 5 5");
			Assert.Contains("text \"Stay\"", screen);
			// The check below expects this skill to cost exactly 8 SP.
			Play.TapLabel(scene, screen, "Aimed Shot  8/14");
			Play.Do(scene, "tile 7 6");
			screen = Play.Do(scene, "tile 7 6");

			Assert.Equal(sp - 8, bera.GetSP());
			Assert.True(bandit.GetHP() < hp);
			Assert.True(bera.HasFinishedTurn());
		}
	}

	[Fact]
	public void EndTurnWithHurryUpLetsTheAIMoveAndReturnsTurnTwo()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			SystemRegistry reg = scene.GetRegistry();
			Play.Do(scene, MENU);
			string screen = Play.Do(scene, MENU_END_TURN);
			Assert.Contains("End ally turn #1 anyway?", screen);
			// Confirms the end-turn question by tapping its Yes position; the right button then
			// turns into Hurry Up.
			screen = scene.Execute("tap 218 480");
			Assert.Contains("button \"Hurry Up\"", screen);
			screen = Play.Do(scene, RIGHT_BUTTON);

			Assert.Contains("  sprite msg_victory_defeat player turn [", screen);
			Assert.Contains("turn 2, player's turn", screen);
			Assert.True(reg.game.IsUserTurn());
			Assert.Equal(2, reg.sm.GetTurnNo());
			// After the AI turn the bandit no longer stands on (7,6).
			Assert.Null(CharAt(scene, 7, 6));
		}
	}

	[Fact]
	public void CharacterInfoAndMissionBriefingOpenAndCloseInBattle()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Play.Do(scene, MENU);
			string screen = Play.Do(scene, MENU_CHARACTER_INFO);
			Assert.Contains("text \"Aldric\"", screen);
			Assert.Contains("text \"Fighter Lv.1\"", screen);
			screen = Play.Do(scene, RIGHT_BUTTON);
			Assert.Contains("button \"Menu\"", screen);

			Play.Do(scene, MENU);
			screen = Play.Do(scene, MENU_BRIEFING);
			Assert.Contains("text \"First Blood\"", screen);
			Assert.Contains("text \"Defeat Grosk.\"", screen);
			// Closes the briefing and returns to the map with the Menu button.
			screen = Play.Do(scene, "tap 320 480");
			Assert.Contains("== battlefield 8x8", screen);
			Assert.Contains("button \"Menu\"", screen);
		}
	}

	[Fact]
	public void RetreatShowsTheResultAndLeadsToTheCamp()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Play.Do(scene, MENU);
			string screen = Play.Do(scene, MENU_RETREAT);
			screen = Play.Do(scene, "tap 218 480");
			Assert.Contains("text \"You retreated from battle.\"", screen);
			// the hints' second line is the wider one; the text spans both lines and the space between them
			Assert.Contains("text \"1) Keep Bera behind Aldric.^2) Call Dara from the barracks to heal.\" [90,593 437x67]", screen);

			// Closing the result returns the player to the camp map, which is scenario 0.
			screen = Play.Do(scene, "tap 320 480");
			Assert.Contains("== battlefield 6x6", screen);
			Assert.Contains("object decision point", screen);
			Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
		}
	}

	[Fact]
	public void ExitLeadsToTheMainMenuWithContinue()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			Play.Do(scene, MENU);
			string screen = Play.Do(scene, MENU_EXIT);
			// Exit switches to the main menu and removes the battlefield from the screen.
			Assert.True(scene.controller.mainMenu.IsActive());
			Assert.Contains("text \"Continue\"", screen);
			Assert.DoesNotContain("== battlefield", screen);
		}
	}

	[Fact]
	public void KillingGroskWinsAndTheResultLeadsToTheCamp()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			// Grosk's HP is set low so that one shot defeats him
			CharAt(scene, 8, 4).SetHP(1);
			// Bera moves to (5,4) and shoots Grosk at (8,4); the kill ends the battle in victory.
			Play.Do(scene, "tile 2 5");
			Play.Do(scene, "tile 5 4");
			Play.Do(scene, "tile 8 4");
			string screen = Play.Do(scene, "tile 8 4");
			Assert.Matches("  text \"\\d+ Gold\" \\[", screen);
			Assert.Contains("  sprite msg_victory_defeat victory [", screen);
			Assert.Contains("text \"Victory\"", screen);
			Assert.Contains("text \"You have defeated Grosk.\"", screen);

			screen = Play.Do(scene, "tap 320 480");
			CampaignRecord rec = scene.GetRegistry().cmps.GetCampaignRecord("prl");
			Assert.Contains("available for hire.", screen);
			// Only a lower bound of 150 is checked here; the exact reward is matched on screen as
			// digits only.
			Assert.True(Char.GetGold() >= 150);
			Assert.Equal(1, rec.accomplishedScenarios);
			Assert.Contains("== battlefield 6x6", screen);
			Assert.Equal(0, scene.GetRegistry().sm.GetScenId());
		}
	}

	[Fact]
	public void BuffPastTheCapOfAHundredIsUndoneToTheFormerValue()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			SystemRegistry reg = scene.GetRegistry();
			Char aldric = CharAt(scene, 2, 4);
			aldric.SetDefMag(90);
			reg.buffList.AddBuff(new Buff(aldric, Faction.ALLY, Attributes.DMAG, 35, 1));
			Assert.Equal(100, aldric.GetDefMag());

			reg.buffList.ApplyStartOfTurnChanges(Faction.ALLY);
			Assert.Equal(90, aldric.GetDefMag());
		}
	}

	[Fact]
	public void EnemyActivatedOnAnOccupiedTileReplacesTheOccupant()
	{
		using (Scene scene = Play.StartFirstBattle()) {
			SystemRegistry reg = scene.GetRegistry();
			Char aldric = CharAt(scene, 2, 4);
			Char bandit = CharAt(scene, 7, 6);
			// Two more bandits, Hobb and Wulf, join the enemy pool; new-scenario events then
			// activate them on Aldric's tile and on the bandit's tile.
			foreach (string name in new string[] { "Hobb", "Wulf" }) {
				reg.enemyPool.Add(CharFactory.Create(reg, false, bandit.GetClassId(), 1, name, 0, 0, Faction.ENEMY, false, 0, false, true));
			}
			reg.sm.currScenario.RegisterEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, GameEvent.ACTION_ACTIVATE_ENEMY_OR_NEUTRAL, "Hobb", -1, new Coord(2, 4), null));
			reg.sm.currScenario.RegisterEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, GameEvent.ACTION_ACTIVATE_ENEMY_OR_NEUTRAL, "Wulf", -1, new Coord(7, 6), null));
			// Fires the event that both registrations wait for; the wait lets the screen reflect
			// the activations.
			reg.sm.CheckEvent(new GameEvent(GameEvent.EVT_NEW_SCENARIO, 0, string.Empty, -1, GameEvent.IGNORE_COORD, null));
			string screen = scene.Execute("wait");

			// the pool ally goes back to the pool, the bandit is gone
			Assert.Equal("Hobb", CharAt(scene, 2, 4).GetFirstName());
			Assert.Equal("Wulf", CharAt(scene, 7, 6).GetFirstName());
			Assert.Null(reg.charList.GetCharByName("Aldric"));
			Assert.Same(aldric, reg.allyPool.GetCharByName("Aldric"));
			Assert.DoesNotContain(bandit.GetFirstName() + " the Bandit", screen);
		}
	}
}

/*
 * Checks that the shipped data loads: the campaign list, the prologue's scenarios 0 to 2 built
 * inside a running scene, and the class definitions with their textures and templates. CLASS_IDS
 * works both ways. Every spawn id and hire reward a scenario uses must be in it, and every id in
 * it must load as a class, so adding a class to a scenario means adding its id there.
 */
using System.Collections;
using KingsTurn.Host;
using UnityEngine;
using Xunit;

public class ContentTests
{
	// every class the scenarios, their spawn lists, their hire rewards and the code's hard-coded ids use
	private static byte[] CLASS_IDS = { 1, 2, 3, 4, 19, 20, 22, 26, 28, 50, 60, 100, 102, 126, 127 };

	[Fact]
	public void CampaignFileLoads()
	{
		Campaigns cmps = new Campaigns(null);

		// the lite build keeps only the prologue
		Assert.Single(cmps.GetCampaigns());
		CampaignRecord prl = cmps.GetCampaignRecord("prl");
		Assert.Equal("PRL", prl.GetId());
		Assert.Equal(2, prl.GetBonusScenarios().Count);
		Assert.Single(prl.GetScenariosAvailable(false));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ScenarioFileLoads(int scenId)
	{
		using (Scene scene = Play.NewScene()) {
			scene.Execute("wait");
			SystemRegistry reg = scene.GetRegistry();
			Scenario scen = new Scenario(reg, "PRL", scenId, true);

			// CreateScenario puts its map objects into the scene registry's objList, which is why
			// the barracks are counted there rather than on the Scenario.
			scen.CreateScenario();

			Assert.NotNull(scen.GetLandscape());
			Assert.True(reg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS).GetSize() > 0);
			Assert.NotEmpty(scen.GetSpawnClassIds());
			foreach (byte classId in scen.GetSpawnClassIds()) {
				Assert.Contains(classId, CLASS_IDS);
			}
			// the scenario list and the briefing show the same level
			foreach (ScenarioRecord rec in new Campaigns(null).GetCampaignRecord("prl").GetBonusScenarios()) {
				if (rec.id == scenId) {
					Assert.Equal(rec.level, scen.GetSpawnLvl());
				}
			}
			// registeredEvents is read through the non-generic enumerator, so each element is
			// cast, and one that isn't a GameEvent throws InvalidCastException.
			IEnumerator e = scen.registeredEvents.GetEnumerator();
			while (e.MoveNext()) {
				GameEvent ge = (GameEvent)e.Current;
				if (ge.GetActionType() == GameEvent.ACTION_ADD_HIRABLE_MERC) {
					// The number is narrowed to byte before the lookup, so a value above 255 wraps
					// around, for example 258 to 2.
					Assert.Contains((byte)ge.GetNumber(), CLASS_IDS);
				}
			}
		}
	}

	[Fact]
	public void EveryClassFileLoads()
	{
		foreach (byte classId in CLASS_IDS) {
			CharClassSpecification spec = CharFactory.GetCharClassSpecification(null, classId);
			Assert.Equal(classId, spec.classId);
			Assert.NotNull(spec.classImageName);
			// The Resources path is "textures/" plus the image name with ".png" removed; Replace
			// drops every ".png" in the name, not just a trailing one, so "x.png" becomes
			// "textures/x".
			Assert.NotNull(Resources.Load("textures/" + spec.classImageName.Replace(".png", ""), typeof(Texture2D)));

			// the focus attribute is the template's last field
			ClassTemplate template = CharFactory.GetClassTemplate(null, spec.templateId);
			Assert.Equal(spec.templateId, template.templateId);
			Assert.True(template.startAttributes.GetHPMax() > 0);
			Assert.True(template.startAttributes.GetMovRange() > 0);
			Assert.NotEqual(0, template.focussedAttrib);
		}
	}
}

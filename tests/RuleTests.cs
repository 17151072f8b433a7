/*
 * Tests game rules through the running scene: strategy roulette and parsing, level loading, ninja
 * movement, scoring, menus, reloads, the summary screen, replays, leaderboard, sharing, gold and
 * scene reloads. Most tests set up a room or level through the GameTest helpers, drive frames or
 * clicks, then check scores, labels, PlayerPrefs, store balances and log lines. Reflection is used
 * to reach the level controller's private strategy list and its nested non-public parsing types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Reads the controller's private activeStrategies list, whose entries expose Key and Value
	/// properties, and maps each key's name to its odds. A repeated name keeps only the last odds.
	/// </summary>
	static Dictionary<string, double> Strategies(LevelController lc) {
		Dictionary<string, double> odds = new Dictionary<string, double>();
		foreach (object entry in Field<IList>(lc, "activeStrategies")) {
			object strat = entry.GetType().GetProperty("Key").GetValue(entry);
			odds[(string)strat.GetType().GetProperty("name").GetValue(strat)] = (double)entry.GetType().GetProperty("Value").GetValue(entry);
		}
		return odds;
	}

	static Collider Part(GameObject ninja, string name) {
		// First throws if the ninja has no child collider with this name, so a renamed body part
		// fails the test here.
		return ninja.GetComponentsInChildren<Collider>().First(c => c.name == name);
	}

	/// <summary>Spawns a ninja on a path the way the level controller's strategies do.</summary>
	static GameObject Spawn(GameObject prefab, string path) {
		Transform root = Find(path).transform;
		// Child 0 of the path root is used as the starting waypoint, and the prefab keeps its own
		// rotation.
		GameObject ninja = (GameObject)UnityEngine.Object.Instantiate(prefab, root.GetChild(0).position, prefab.transform.rotation);
		ninja.GetComponent<SimplePathfinder>().waypointRoot = root;
		return ninja;
	}

	[Fact]
	public void RouletteDropsASpentStrategyAndSharesItsOdds() {
		LevelController lc = Room(11, "greenThrow");
		GameObject green = WaitFor("Ninja_Green(Clone)", 6);
		// Two kills spend the greenThrow strategy, so the next roulette pass can drop it.
		for (int i = 0; i < 2; i++) lc.KillNinja("green", Vector3.zero, Part(green, "Body"), NinjaMove.NinjaAction.RUN);
		Dictionary<string, double> before = Strategies(lc);
		Assert.Equal(7, before.Count);
		Run(2.1f);
		Dictionary<string, double> left = Strategies(lc);
		Assert.DoesNotContain("greenThrow", left.Keys);
		Assert.Equal(6, left.Count);
		// The dropped strategy's 0.125 odds are split evenly over the 6 that remain, so each gains
		// 0.125 / 6 ≈ 0.0208, checked to 9 places.
		Assert.All(left, s => Assert.Equal(before[s.Key] + 0.125 / 6, s.Value, 9));
		Assert.True(Logged("running strategy: "));
	}

	[Fact]
	public void ParsingDropsUnknownNinjaTypesPathsAndStrategies() {
		Load();
		// StrategyMap is a private nested type, so it needs NonPublic, and the static Deserialize
		// is invoked with a null target.
		Type mapType = typeof(LevelController).GetNestedType("StrategyMap", BindingFlags.NonPublic);
		object map = mapType.GetMethod("Deserialize").Invoke(null, new object[] {
			"{'strategies': {'ok': {'activeNinjas': {'red': {'activePaths': {'PathRoot_Left': {'delay': 2}, 'PathRoot_Nowhere': {}}}," +
			" 'purple': {'activePaths': {'PathRoot_Left': {}}}}}, 'onlyPurple': {'activeNinjas': {'purple': {}}}, 'broken': {}}}" });
		IDictionary strategies = (IDictionary)mapType.GetMethod("populateStrategies").Invoke(map, null);
		// Only "ok" survives: onlyPurple's one ninja type is unknown, and broken has no
		// activeNinjas.
		Assert.Equal(new[] { "ok" }, strategies.Keys.Cast<string>());
		Assert.True(Logged("ninjaType: purple not found!"));
		Assert.True(Logged("path: PathRoot_Nowhere not found in path choices."));
		Assert.True(Logged("active ninja list was not found for strategy: broken"));

		Type levelType = typeof(LevelController).GetNestedType("LevelDefinition", BindingFlags.NonPublic);
		object level = levelType.GetMethod("Deserialize").Invoke(null, new object[] {
			"{'Name': 'Test', 'NinjasToKill': {'red': 2, 'purple': 1}, 'ActiveStrategies': {'redLeft': {'odds': 1.0}, 'nowhere': {'odds': 0.5}}}" });
		Dictionary<string, int> kills = (Dictionary<string, int>)levelType.GetMethod("getNinjasToKill").Invoke(null, new[] { level });
		// Purple is rejected as a kill target, so the only entry left is red with 2.
		Assert.Equal(2, kills.Single().Value);
		Assert.True(Logged("contains invalid ninja type to kill (purple)"));
		IList active = (IList)levelType.GetMethod("findActiveStrategies").Invoke(null, new[] { level });
		Assert.Single(active);
		Assert.True(Logged("strategy: nowhere does not exist in available strategies."));
	}

	[Fact]
	public void EveryLevelLoadsWithStrategiesAndNinjas() {
		// Engine.Reset runs before each of levels 1 to 24, so the log check sees only that level's
		// lines.
		for (int n = 1; n <= 24; n++) {
			Engine.Reset();
			LevelDefinitions.currentLevel = n;
			LevelController lc = Load();
			Assert.True(lc.totalNinjasRemaining > 0);
			Assert.True(Strategies(lc).Count > 0);
			Assert.DoesNotContain(Engine.Log, line => line.Contains("invalid") || line.Contains("not found") || line.Contains("does not exist") || line.Contains("Exception"));
		}
	}

	[Fact]
	public void NinjasRunJumpAndClimbByTheirWaypoints() {
		LevelController lc = Started();
		GameObject red = Spawn(lc.availableNinjaPrefabValues[0], "PathRoot_LeftRear_Throw");
		GameObject jumper = Spawn(lc.availableNinjaPrefabValues[1], "PathRoot_RightRear_Jump");
		GameObject climber = Spawn(lc.availableNinjaPrefabValues[1], "PathRoot_Left_Climb");
		Vector3 throwPoint = Find("PathRoot_LeftRear_Throw").transform.GetChild(1).position;
		// lowest starts at 3 and highest at 0, so only real movement can pass the 0.5 and 2.5
		// checks.
		float nearest = float.MaxValue, lowest = 3f, highest = 0f;
		for (int i = 0; i < 300; i++) {
			Engine.Step();
			nearest = Math.Min(nearest, Vector3.Distance(red.transform.position, throwPoint));
			lowest = Math.Min(lowest, jumper.transform.position.y);
			highest = Math.Max(highest, climber.transform.position.y);
		}
		Assert.True(nearest < 0.6f);
		// The red ninja must come within 0.6 of its throw waypoint, move on more than 2 away, and
		// throw no star.
		Assert.True(Vector3.Distance(red.transform.position, throwPoint) > 2f);
		Assert.Equal(0, Count("NinjaStar(Clone)"));
		Assert.True(lowest < 0.5f);
		Assert.True(jumper.transform.position.z < 24f);
		Assert.True(highest > 2.5f);
	}

	[Fact]
	public void ComboHeadshotHangtimeAndBonusNinjaScoring() {
		LevelController lc = Room(10, "redPair");
		GameObject red = WaitFor("Ninja_Red(Clone)", 6);
		UILabel bonus = Engine.All<UILabel>().First(l => l.name == "Bonus_Text_NGUI");
		// Scores build up: a headshot gives 510, a body kill in the combo adds 20 (x2), a jumping
		// kill adds 530, and after the 2.1 s wait a body kill adds only 10.
		lc.KillNinja("red", Vector3.zero, Part(red, "Head"), NinjaMove.NinjaAction.RUN);
		Assert.Equal(510, lc.score);
		Assert.Equal("HEADSHOT!", bonus.text);
		lc.KillNinja("red", Vector3.zero, Part(red, "Body"), NinjaMove.NinjaAction.RUN);
		Assert.Equal(530, lc.score);
		Assert.Equal("x2", bonus.text);
		lc.KillNinja("red", Vector3.zero, Part(red, "Body"), NinjaMove.NinjaAction.JUMP);
		Assert.Equal(1060, lc.score);
		Assert.Equal("HANGTIME!", bonus.text);
		Run(2.1f);
		lc.KillNinja("red", Vector3.zero, Part(red, "Body"), NinjaMove.NinjaAction.RUN);
		Assert.Equal(1070, lc.score);
		// A gold kill adds 510 and shows BONUS!; four ninja kills leave 8 remaining.
		lc.KillNinja("gold", Vector3.zero, Part(red, "Body"), NinjaMove.NinjaAction.RUN);
		Assert.Equal(1580, lc.score);
		Assert.Equal("BONUS!", bonus.text);
		Assert.Equal(4, lc.totalNinjasKilled);
		Assert.Equal("8 Ninjas Remain", Text("GUI_Ninjas_Left"));
	}

	[Fact]
	public void MenuStackPushesOnlyWhileAMenuIsActive() {
		Load();
		AnimatedGuiElement main = CurrentMenu, options = Get<AnimatedGuiElement>("GUI_Menu_Options_BG"),
			store = Get<AnimatedGuiElement>("GUI_Store_ContinueUnavilable_BG");
		GuiManager.Instance.ShowMenu(options);
		GuiManager.Instance.ShowMenu(store);
		// Each Pop returns to the menu shown before it, down to the main menu.
		GuiManager.Instance.PopMenu();
		Assert.Same(options, CurrentMenu);
		GuiManager.Instance.PopMenu();
		Assert.Same(main, CurrentMenu);
		GuiManager.Instance.ShowMenu(options);
		GuiManager.Instance.PopAllMenus();
		Assert.False(GuiManager.Instance.isMenuActive);
		// With no menu active, ShowMenu does not push, so Pop leaves the store as the current
		// menu.
		GuiManager.Instance.ShowMenu(store);
		GuiManager.Instance.PopMenu();
		Assert.Same(store, CurrentMenu);
		Assert.False(GuiManager.Instance.isMenuActive);
	}

	[Fact]
	public void RoundsComeBackAfterTheirFireDuration() {
		Started();
		Vector3 aim = new Vector3(640, 400, 0);
		for (int i = 0; i < 4; i++) Tap(aim);
		// Four shots and a 1.1 s wait leave the reload bar at 0; six more shots then fire without
		// reload text, giving ten shuriken.
		Run(1.1f);
		Assert.Equal(0f, Get<UISlider>("Reload Bar").sliderValue, 3);
		for (int i = 0; i < 6; i++) Tap(aim);
		Assert.Null(Find("Reload Text"));
		Assert.Equal(10, Count("Shuriken(Clone)"));
	}

	[Fact]
	public void SummaryHighlightsOnlyNewBests() {
		PlayerPrefs.SetInt("playprefScore", 1000);
		PlayerPrefs.SetInt("playprefRoom", 1);
		LevelController lc = Room(3, "redLeft");
		// A score of 300 stays below the stored 1000, so no new-high-score marker shows and the
		// best stays 1000. Room 3 beats the stored 1, so it is saved and its label turns green at
		// 0.724.
		lc.score = 300;
		lc.GameOver(false);
		WaitForSummary();
		Assert.Equal(1f, Get<UILabel>("Summary_Label_Gold").color.g);
		Assert.Null(Find("Summary_HS_New"));
		Assert.Equal(0.724f, Get<UILabel>("Summary_Label_Rooms").color.g, 3);
		Assert.Equal(1000, PlayerPrefs.GetInt("playprefScore"));
		Assert.Equal(3, PlayerPrefs.GetInt("playprefRoom"));
	}

	[Fact]
	public void ReplayRestartsContinuesOrOpensTheStore() {
		LevelController lc = LostIn(4);
		Click("Summary_Restart");
		Assert.Equal(1, LevelDefinitions.currentLevel);
		Assert.True(Logged("GA event: game.restart"));

		// Taking the three continues makes Summary_Continue open the store instead of continuing,
		// and level 4 is kept.
		StoreInventory.TakeItem("continue.id", 3);
		lc = LostIn(4);
		Click("Summary_Continue");
		Assert.Equal("GUI_Store_ContinueUnavilable_BG", CurrentMenu.name);
		Assert.Null(Find("Summary_Restart"));
		Assert.Equal(4, LevelDefinitions.currentLevel);
		// Unity's == treats destroyed objects as null, so this checks that the controller
		// survived.
		Assert.True(lc != null);
		Run(0.6f);
		Assert.Equal("0 Remain", Text("Store_Label_Remain"));
		Click("Store_Continue");
		Assert.Equal("GUI_Store_ContinueUnavilable_BG", CurrentMenu.name);
		Assert.NotNull(Find("Store_Label_Remain"));

		StoreInventory.GiveItem("continue.id", 3);
		// Continuing after a loss in room 24 returns to level 1 and spends no continues.
		lc = LostIn(24);
		Click("Summary_Continue");
		Assert.Equal(1, LevelDefinitions.currentLevel);
		Assert.Equal(3, StoreInventory.GetItemBalance("continue.id"));
	}

	[Fact]
	public void LeaderboardPostsALowerBoardScoreAndOnlyShowsAnEqualOne() {
		PlayerPrefs.SetInt("playprefScore", 0);
		Load();
		Click("GUI_Main_Leaderboard");
		long[] board = null;
		// LoadScores reports through a callback; read stores the values into board.
		Action read = () => Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => board = scores.Select(s => s.value).ToArray());
		read();
		Assert.Empty(board);
		Assert.True(Logged("[Leaderboard]"));

		// The board holds 200 and the local best is 350, so the next click posts 350 over it.
		Social.ReportScore(200, "LEADERBOARD_ID_PLACEHOLDER", ok => {});
		PlayerPrefs.SetInt("playprefScore", 350);
		Click("GUI_Main_Leaderboard");
		read();
		Assert.Equal(350, board.Single());

		Engine.Log.Clear();
		// With board and local scores equal at 350, the click only shows the board and logs it.
		Click("GUI_Main_Leaderboard");
		Assert.Equal(350, PlayerPrefs.GetInt("playprefScore"));
		Assert.True(Logged("[Leaderboard] LEADERBOARD_ID_PLACEHOLDER: local-player 350"));
	}

	[Fact]
	public void ShareTextFollowsTheCounts() {
		LevelController lc = LostIn(1);
		Click("Summary_Share_Twitter");
		Run(0.1f);
		Assert.True(Logged("[TWITTER] story posted: Gold: 0"));
		// With zero kills and level 1 the text is only the gold line; three kills add the ninja
		// sentence.
		lc.totalNinjasKilled = 3;
		Click("Summary_Share_Twitter");
		Assert.True(Logged("[TWITTER] story posted: I just stopped 3 ninjas from raiding my dojo. Gold: 0"));
		lc.totalNinjasKilled = 0;
		// With level 2 the text reports one cleared room, one fewer than the current level.
		LevelDefinitions.currentLevel = 2;
		Click("Summary_Share_Twitter");
		Assert.True(Logged("[TWITTER] story posted: I Just cleared 1 room Gold: 0"));
	}

	[Fact]
	public void GoldTotalCountsARunsGoldOnceOnLossAndWin() {
		PlayerPrefs.SetInt("playprefGold", 7);
		LevelController lc = Room(1, "redLeft");
		Collider body = Part(WaitFor("Ninja_Red(Clone)", 6), "Body");
		// Three red kills clear room 1 and lead on to room 2.
		for (int i = 0; i < 3; i++) lc.KillNinja("red", Vector3.zero, body, NinjaMove.NinjaAction.RUN);
		Until(() => LevelDefinitions.currentLevel == 2, 10, "the next room");
		// Starting from 7, removeGold runs five times and the total becomes 12.
		for (int i = 0; i < 5; i++) lc.removeGold();
		Assert.Equal(12, PlayerPrefs.GetInt("playprefGold"));

		PlayerPrefs.SetInt("playprefGold", 7);
		lc = Room(24, "redLeft");
		// A win in room 24 must also end at 12.
		lc.GameOver(true);
		Assert.Equal(12, PlayerPrefs.GetInt("playprefGold"));
	}

	[Fact]
	public void ASceneLoadRebuildsTheSceneAndItsWeaponManager() {
		LevelController lc = Started();
		WeaponManager weapons = WeaponManager.Instance;
		Load();
		// Both old objects compare equal to null under Unity's destroyed-object check after the
		// reload.
		Assert.True(lc == null);
		Assert.True(weapons == null);
		Assert.NotNull(WeaponManager.Instance);
		Assert.NotSame(weapons, WeaponManager.Instance);
		Click("GUI_Main_Start");
		// One tap on the rebuilt scene fires exactly one shuriken, so the new WeaponManager is
		// wired to input.
		Tap(new Vector3(640, 400, 0));
		Assert.Equal(1, Count("Shuriken(Clone)"));
	}
}

/*
 * Each test plays one scenario through GameTest's helpers and then checks its visible outcome. A
 * test loads a scene, or enters a room through Room, which fixes every strategy roll so that a
 * named ninja pattern spawns. It then advances the engine with Run, Until and WaitFor, clicks and
 * taps by object name or screen point, and asserts on labels, logged lines, counts of spawned
 * clones, PlayerPrefs and the store, social and ad services. Each test starts from the state that
 * GameTest's constructor resets, and parallel runs are disabled, so frame timing and static fields
 * stay predictable.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>One test for each job in shared/JOBS.md, played as the example plays the game.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// A screen point that the throw tests tap; Job04 shows that a tap there launches a shuriken
	/// toward positive z.
	/// </summary>
	static readonly Vector3 Aim = new Vector3(640, 400, 0);

	[Fact]
	public void Job01_MainMenuOnFirstStart() {
		// Stored before Load so that the main menu's first frame reads it into the high-score
		// label.
		PlayerPrefs.SetInt("playprefScore", 250);
		LevelController lc = Load();
		Assert.Equal("GUI_Main_BG", CurrentMenu.name);
		Assert.Equal("High Score: 250", Text("GUI_Main_Label_Score"));
		Assert.Equal("An evil Ninjitsu clan has attacked your Dojo.", Text("GUI_Main_Story"));
		// The story label must move to its second line within 4.2 seconds of play time.
		Run(4.2f);
		Assert.Equal("They wish to rob your clan of your gold.", Text("GUI_Main_Story"));
		// GameObject.Find returns only active objects, so null here means the in-game HUD stays
		// hidden while the main menu is up.
		Assert.Null(Find("GUI_Score_Label"));
		Assert.Null(Find("GUI_Pause_Button"));
		Assert.True(Sound(lc.gameObject, "Menu_Music_Minimal").isPlaying);
	}

	[Fact]
	public void Job02_StartAGame() {
		LevelController lc = Started();
		Assert.NotNull(Find("GUI_Score_Label"));
		Assert.Equal("Evil Ninjas are stealing your gold!", Text("CenterText"));
		Assert.Equal("3 Ninjas Remain", Text("GUI_Ninjas_Left"));
		// Analytics events reach Engine.Log as text lines, and Logged matches any line that
		// contains the substring.
		Assert.True(Logged("GA event: Level:1"));
		Run(1f);
		Assert.True(Sound(lc.gameObject, "Gameplay_NGRfullv3").isPlaying);
		Assert.False(Sound(lc.gameObject, "Menu_Music_Minimal").isPlaying);
		// The first red ninja must appear within 6 seconds; only then are the strategy log line
		// and one active ninja expected.
		WaitFor("Ninja_Red(Clone)", 6);
		Assert.True(Logged("running strategy: red"));
		Assert.Equal(1, lc.NinjasActive);
	}

	[Fact]
	public void Job03_GreenNinjaStopsThrowsAndLeavesAtItsPathEnd() {
		// Room 11 with every roll landing on greenThrow, so the spawned ninja follows the rear
		// throw path.
		LevelController lc = Room(11, "greenThrow");
		GameObject green = WaitFor("Ninja_Green(Clone)", 6);
		// The second child of the throw path root is where the green ninja should stop; the 0.6
		// tolerance absorbs per-frame movement.
		Transform throwPoint = Find("PathRoot_LeftRear_Throw").transform.GetChild(1);
		Until(() => Vector3.Distance(green.transform.position, throwPoint.position) < 0.6f, 10, "the throw point");
		Vector3 stop = green.transform.position;
		GameObject star = WaitFor("NinjaStar(Clone)", 2);
		// The ninja must stay within 0.1 of its stopping point until its star exists, which shows
		// it halts to throw rather than throwing on the move.
		Assert.True(Vector3.Distance(stop, green.transform.position) < 0.1f);
		// Negative z is toward the player.
		Assert.True(star.GetComponent<Rigidbody>().velocity.z < 0);
		Transform grab = green.GetComponent<NinjaMove>().grabPos;
		bool tookGold = false;
		// The null check comes first so that grab is not read after the ninja is destroyed;
		// tookGold stays set if the ninja held gold in any frame before it left.
		Until(() => { tookGold |= green != null && grab.childCount > 0; return green == null; }, 30, "the ninja to leave");
		Assert.False(tookGold);
	}

	[Fact]
	public void Job04_ThrowShurikensAndReload() {
		Started();
		UISlider bar = Get<UISlider>("Reload Bar");
		Tap(Aim);
		GameObject star = Find("Shuriken(Clone)");
		Assert.True(star.GetComponent<Rigidbody>().velocity.z > 50);
		// One throw fills the reload bar to 0.2, so the five throws that follow make six shurikens
		// and a full bar of 1.
		Assert.Equal(0.2f, bar.sliderValue, 3);
		for (int i = 0; i < 5; i++) Tap(Aim);
		Assert.Equal(6, Count("Shuriken(Clone)"));
		Assert.Equal(1f, bar.sliderValue, 3);
		// A seventh tap on a full bar spawns nothing and shows the Reload prompt instead.
		Tap(Aim);
		Assert.Equal(6, Count("Shuriken(Clone)"));
		Assert.Equal("Reload", Text("Reload Text"));
		// After 2.2 seconds the reload has finished: the prompt is gone and the bar is back at 0.
		Run(2.2f);
		Assert.Null(Find("Reload Text"));
		Assert.Equal(0f, bar.sliderValue, 3);
		// This low tap must leave no shuriken in the scene, while the tap at Aim that follows adds
		// exactly one.
		Tap(new Vector3(640, 100, 0));
		Assert.Equal(0, Count("Shuriken(Clone)"));
		Tap(Aim);
		Assert.Equal(1, Count("Shuriken(Clone)"));
	}

	[Fact]
	public void Job05_KillANinjaAndScore() {
		Room(1, "redRight");
		GameObject ninja = WaitFor("Ninja_Red(Clone)", 6);
		NinjaMove move = ninja.GetComponent<NinjaMove>();
		// The test waits until the ninja carries gold, so the kill also shows that the gold is
		// dropped.
		Until(() => move.grabPos.childCount == 1, 15, "the ninja to take gold");
		Gold gold = move.grabPos.GetChild(0).GetComponent<Gold>();
		Tap("Ninja_Red(Clone)");
		// Gives the thrown shuriken 0.3 seconds to reach the ninja.
		Run(0.3f);
		Assert.True(move.IsKilled());
		Assert.Equal("10pts.", Text("GUI_Score_Label"));
		Assert.Equal("2 Ninjas Remain", Text("GUI_Ninjas_Left"));
		// A killed carrier unparents its gold: the piece stays in the room and is not removed.
		Assert.Null(gold.transform.parent);
		Run(2.5f);
		// After 2.5 seconds the ninja is destroyed and compares equal to null, while the dropped
		// gold still exists and one kill effect has spawned.
		Assert.True(ninja == null);
		Assert.True(gold != null);
		Assert.Equal(1, Count("KillEffect(Clone)"));
	}

	[Fact]
	public void Job06_NinjasStealTheGold() {
		Room(1, "redRight");
		// Nobody shoots, so the ninjas keep carrying gold off; the warning text appears once the
		// last piece is gone, with no gold left and the play-again banner up.
		Until(() => Find("GUI_ExtraText") != null, 70, "the fifth gold piece to go");
		Assert.Equal("Don't let the Ninjas steal the gold!", Text("GUI_ExtraText"));
		Assert.Empty(Engine.All<Gold>());
		Assert.NotNull(Find("Banner_PlayAgain(Clone)"));
	}

	[Fact]
	public void Job07_ANinjaStarHitsThePlayer() {
		LevelController lc = Started();
		// Enemy stars are spawned straight from the ninja prefab's star, so each hit case can be
		// placed and timed exactly.
		GameObject starPrefab = lc.availableNinjaPrefabValues[0].GetComponent<NinjaMove>().starPrefab;
		System.Func<Vector3, Vector3, GameObject> enemyStar = (position, velocity) => {
			GameObject thrownStar = (GameObject)Object.Instantiate(starPrefab, position, Quaternion.identity);
			thrownStar.GetComponent<Rigidbody>().velocity = velocity;
			return thrownStar;
		};
		Vector3 towardPlayer = new Vector3(0, 0, -10);
		// A star 20 units out moving at 10 units per second; tapping screen centre throws a
		// shuriken into it, which should make the star harmless without ending the game.
		GameObject deflected = enemyStar(new Vector3(0, 2.5f, 20), towardPlayer);
		Tap(new Vector3(640, 360, 0));
		Run(2f);
		Assert.True(deflected.GetComponent<NinjaShuriken>().isBenign);
		Assert.Null(Find("Banner_PlayAgain(Clone)"));
		// A star dropped straight down from y 1 hits the floor and must play its hit sound.
		GameObject grounded = enemyStar(new Vector3(0, 1f, 20), new Vector3(0, -10, 0));
		Run(0.2f);
		Assert.True(Sound(grounded, "ShurikenHit").isPlaying);

		// With one shield the first hit is logged as YOU ARE HIT, but the game goes on.
		Get<MyPlayer>("Player").numShields = 1;
		enemyStar(new Vector3(0, 2.5f, 8), towardPlayer);
		Until(() => Logged("YOU ARE HIT"), 1, "the shielded hit");
		// A second star fired right after the shielded hit must not end the game either, and
		// throwing must still work afterwards.
		enemyStar(new Vector3(0, 2.5f, 4), towardPlayer);
		Run(0.5f);
		Assert.Null(Find("Banner_PlayAgain(Clone)"));
		int thrown = Count("Shuriken(Clone)");
		Tap(Aim);
		Assert.Equal(thrown + 1, Count("Shuriken(Clone)"));
		Run(1f);
		// Clearing the log ensures that the next YOU ARE HIT comes from this third star, which
		// hits with no shield left and brings game over with the death music.
		Engine.Log.Clear();
		enemyStar(new Vector3(0, 2.5f, 8), towardPlayer);
		Run(1f);
		Assert.True(Logged("YOU ARE HIT"));
		Assert.NotNull(Find("Banner_PlayAgain(Clone)"));
		Assert.True(Sound(lc.gameObject, "Death_gameOVer_2minmal").isPlaying);
	}

	[Fact]
	public void Job08_ClearARoom() {
		LevelController lc = Room(1, "redLeft");
		Collider body = WaitFor("Ninja_Red(Clone)", 6).GetComponentsInChildren<Collider>().First(c => c.name == "Body");
		// Three kills clear room 1; the expected sum is three kill values plus a 500 room bonus.
		for (int i = 0; i < 3; i++) lc.KillNinja("red", Vector3.zero, body, NinjaMove.NinjaAction.RUN);
		Assert.Equal(10 + 20 + 30 + 500, lc.score);
		Run(1f);
		SwingingDoor exit = Find("RoomA").transform.FindChild("ExitDoor_L").GetComponent<SwingingDoor>();
		Assert.True(exit.enter);
		Assert.NotEqual(0f, exit.transform.localRotation.eulerAngles.y);
		// The level number advances once the camera arrives. Camera and player end at z 40 and the
		// next exit door's room at z 80, so the rooms are 40 apart.
		Until(() => LevelDefinitions.currentLevel == 2, 10, "the camera to reach the next room");
		Assert.Equal(40f, Camera.main.transform.position.z, 2);
		Assert.Equal(40f, Find("Player").transform.position.z, 2);
		Assert.Equal(80f, exit.transform.parent.position.z, 2);
		Assert.False(exit.enter);
		// Room 2 spawns 4 ninjas; Job20 shows room 3 with 5.
		Assert.Equal("4 Ninjas Remain", Text("GUI_Ninjas_Left"));
		// Cleared so that Creating ninja must come from room 2 after its title has shown.
		Engine.Log.Clear();
		Run(2.2f);
		Assert.Equal("Room 2", Text("CenterText"));
		Until(() => Logged("Creating ninja"), 5, "spawning to resume");
	}

	[Fact]
	public void Job09_BeatTheLastRoom() {
		PlayerPrefs.SetInt("playprefScore", 100);
		LevelController lc = Room(24, "redLeft");
		lc.score = 900;
		lc.GameOver(true);
		Assert.Equal("YOU BEAT DEMO!", lc.gameOverText.text);
		Run(1f);
		Assert.Equal("YOU BEAT DEMO!", Text("Summary_Label_Header"));
		// The saved 1400 is 500 above the score set on this controller, and room 24 is saved as
		// the best room.
		Assert.Equal(1400, PlayerPrefs.GetInt("playprefScore"));
		Assert.Equal(24, PlayerPrefs.GetInt("playprefRoom"));
	}

	[Fact]
	public void Job10_GameOverSummary() {
		// Earlier records of score 100, room 5 and gold 7. Only the score is beaten, so the gold
		// label gets the record tint with green at 0.724, while the rooms label stays plain and
		// the stored room and gold values do not change.
		PlayerPrefs.SetInt("playprefScore", 100);
		PlayerPrefs.SetInt("playprefRoom", 5);
		PlayerPrefs.SetInt("playprefGold", 7);
		LevelController lc = Started();
		lc.score = 300;
		// Five removeGold calls empty the dojo and end the game, as the thieves do in Job06.
		for (int i = 0; i < 5; i++) lc.removeGold();
		GameObject banner = Find("Banner_PlayAgain(Clone)");
		float x = banner.transform.position.x;
		Run(0.5f);
		// The play-again banner slides toward larger x before the summary appears.
		Assert.True(banner.transform.position.x > x);
		WaitForSummary();
		Assert.Equal("GAME OVER", Text("Summary_Label_Header"));
		Assert.Equal("300", Text("Summary_Label_Gold"));
		Assert.Equal(0.724f, Get<UILabel>("Summary_Label_Gold").color.g, 3);
		Assert.Equal("1", Text("Summary_Label_Rooms"));
		Assert.Equal(1f, Get<UILabel>("Summary_Label_Rooms").color.g);
		Assert.NotNull(Find("Summary_HS_New"));
		Assert.Equal(300, PlayerPrefs.GetInt("playprefScore"));
		Assert.Equal(5, PlayerPrefs.GetInt("playprefRoom"));
		Assert.Equal(7, PlayerPrefs.GetInt("playprefGold"));
		long posted = 0;
		// Social.LoadScores invokes its callback before returning, so posted is set in time for
		// the assert; the game-over report should leave exactly one entry.
		Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => posted = scores.Single().value);
		Assert.Equal(300, posted);
	}

	[Fact]
	public void Job11_PauseAndResume() {
		LevelController lc = Started();
		Run(1f);
		AudioSource door = Sound(lc.gameObject, "door_slide_lower_evteno"), music = Sound(lc.gameObject, "Gameplay_NGRfullv3");
		Click("GUI_Pause_Button");
		// Pausing sets timeScale to 0. The door sound stops but the music keeps playing, and
		// Time.time must not move during 2 seconds of stepped frames.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(LevelDefinitions.PAUSED);
		Assert.Equal("GUI_Menu_Pause_BG", CurrentMenu.name);
		Assert.False(door.isPlaying);
		Assert.True(music.isPlaying);
		float time = Time.time;
		Run(2f);
		Assert.Equal(time, Time.time);
		Assert.Equal("Evil Ninjas are stealing your gold!", Text("CenterText"));
		Click("GUI_Pause_Button");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(LevelDefinitions.PAUSED);
		Assert.True(door.isPlaying);
		// Once play time runs again, the centre text moves on to its next prompt within 0.6
		// seconds.
		Run(0.6f);
		Assert.Equal("Tap to Shoot!", Text("CenterText"));
		lc.GameOver(false);
		WaitForSummary();
		// With the summary up, the pause button must not pause the game.
		Click("GUI_Pause_Button");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(LevelDefinitions.PAUSED);
	}

	[Fact]
	public void Job12_ContinueReplaysTheSameRoom() {
		LevelController lc = Room(2, "redLeft");
		// A fresh session holds 3 continues.
		Assert.Equal(3, StoreInventory.GetItemBalance("continue.id"));
		lc.GameOver(false);
		WaitForSummary();
		Assert.Equal("3 Remain", Text("Summary_Continue_Label"));
		// Continuing reloads the scene, which destroys the old controller, spends one continue and
		// keeps the current room at 2.
		Click("Summary_Continue");
		Assert.True(lc == null);
		Assert.Equal(2, StoreInventory.GetItemBalance("continue.id"));
		Assert.Equal(2, LevelDefinitions.currentLevel);
		Assert.True(Logged("GA event: game.continue"));
	}

	[Fact]
	public void Job13_Store() {
		Started();
		Assert.Equal(3, StoreInventory.GetItemBalance("continue.id"));
		Click("GUI_Pause_Button");
		Run(0.6f);
		Click("Pause_Store");
		Run(0.6f);
		Assert.Equal("3 Remain", Text("Store_Label_Remain"));
		Assert.Equal("$0.99", Find("Store_Buy_5").transform.FindChild("Label_price").GetComponent<UILabel>().text);
		Click("Store_Buy_5");
		// MarketPays is false, so the market refuses payment: the balance stays at 3, but the
		// purchase attempt is still logged to analytics and the store closes back to the pause
		// menu.
		Assert.Equal(3, StoreInventory.GetItemBalance("continue.id"));
		Assert.True(Logged("Market: purchase of continue.5 was not paid"));
		Assert.True(Logged("GA event: Buy:Continue:5"));
		Assert.Equal("GUI_Menu_Pause_BG", CurrentMenu.name);

		// From here the market pays. The label reference is taken before buying, so the assert
		// shows that the open label updates in place, from 3 to 13.
		SoomlaStore.MarketPays = true;
		Run(0.6f);
		Click("Pause_Store");
		Run(0.6f);
		UILabel remain = Get<UILabel>("Store_Label_Remain");
		Click("Store_Buy_10");
		Assert.Equal(13, StoreInventory.GetItemBalance("continue.id"));
		Assert.Equal("13 Remain", remain.text);
		Assert.True(Logged("On market purchase called"));

		Run(0.6f);
		Click("Pause_Store");
		Run(0.6f);
		// With the video offer open, a buy click must not change the balance.
		Click("Store_Watch_Video");
		Click("Store_Buy_5");
		Assert.Equal(13, StoreInventory.GetItemBalance("continue.id"));

		// Reloading the scene keeps the purchased continues.
		Load();
		Assert.Equal(13, StoreInventory.GetItemBalance("continue.id"));
	}

	[Fact]
	public void Job14_WatchAVideoForAContinue() {
		Started();
		Click("GUI_Pause_Button");
		Run(0.6f);
		Click("Pause_Store");
		Run(0.6f);
		Click("Store_Watch_Video");
		Assert.True(ChartboostSDK.Chartboost.IsImpressionVisible());
		// A second click while the video shows must not start another one, so only one showing
		// line is logged.
		Click("Store_Watch_Video");
		Assert.Single(Engine.Log, line => line.Contains("rewarded video showing"));
		// After 3.2 seconds the video has closed and granted one continue, taking the balance from
		// 3 to 4.
		Run(3.2f);
		Assert.False(ChartboostSDK.Chartboost.IsImpressionVisible());
		Assert.Equal(4, StoreInventory.GetItemBalance("continue.id"));
		Assert.Equal("4 Remain", Text("Store_Label_Remain"));
	}

	[Fact]
	public void Job15_Leaderboard() {
		PlayerPrefs.SetInt("playprefScore", 500);
		Load();
		// Social is reset after Load, so only the leaderboard click below signs in, after the
		// platform is activated.
		Social.Reset();
		GooglePlayGames.PlayGamesPlatform.Activate();
		Click("GUI_Main_Leaderboard");
		Assert.True(Social.localUser.authenticated);
		long board = 0;
		Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => board = scores.Single().value);
		Assert.Equal(500, board);
		Assert.True(Logged("[Leaderboard] LEADERBOARD_ID_PLACEHOLDER: local-player 500"));
		// The board's best score is raised to 900 directly. The next leaderboard click must bring
		// it back into the saved high score and the menu label.
		Social.ReportScore(900, "LEADERBOARD_ID_PLACEHOLDER", ok => {});
		Click("GUI_Main_Leaderboard");
		Assert.Equal(900, PlayerPrefs.GetInt("playprefScore"));
		Assert.Equal("High Score: 900", Text("GUI_Main_Label_Score"));

		Social.Reset();
		GooglePlayGames.PlayGamesPlatform.Activate();
		((Dictionary<string, long>)typeof(Social).GetMethod("Board", Any).Invoke(null, new object[] { "LEADERBOARD_ID_PLACEHOLDER" }))["rival"] = 800;
		// After this reset the board holds only a rival's 800; the click must re-post the saved
		// 900 for the local player without taking the rival's entry.
		Click("GUI_Main_Leaderboard");
		Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", scores => board = scores.Single(s => s.userID == Social.localUser.id).value);
		Assert.Equal(900, board);
	}

	[Fact]
	public void Job16_ShareAResult() {
		LevelController lc = Room(3, "redLeft");
		// Lost in room 3 with 4 kills, so the shared story reports 2 rooms cleared, one less than
		// the room number.
		lc.totalNinjasKilled = 4;
		lc.score = 250;
		lc.GameOver(false);
		WaitForSummary();
		Click("Summary_Share_Facebook");
		Run(0.1f);
		Assert.True(Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.FACEBOOK));
		Assert.True(Logged("[FACEBOOK] story posted: I Just cleared 2 rooms and stopped 4 ninjas from raiding my dojo. Gold: 250"));
	}

	[Fact]
	public void Job17_AudioSettings() {
		LevelController lc = Started();
		Click("GUI_Pause_Button");
		Run(0.6f);
		Click("Pause_Options");
		Run(0.6f);
		GameObject slider = Find("Options_Slider_SFX");
		// SlideComplete is sent by hand, as the slider would send it, to apply 0.3 to sound
		// effects only; the music stays at 1.
		slider.GetComponent<UISlider>().sliderValue = 0.3f;
		slider.SendMessage("SlideComplete");
		Assert.Equal(0.3f, Sound(lc.gameObject, "Gold Suck").volume);
		Assert.Equal(1f, Sound(lc.gameObject, "Gameplay_NGRfullv3").volume);
		// Muting sets the listener volume to 0 and swaps the button for Unmute. The button's click
		// sound, the last source on AudioManager, still plays because it ignores the listener
		// pause.
		Click("Options_Sound_Mute");
		Assert.Equal(0f, AudioListener.volume);
		Assert.NotNull(Find("Options_Sound_Unmute"));
		AudioSource click = Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Last();
		Assert.True(click.isPlaying && click.ignoreListenerPause);

		// A new session must keep both the 0.3 effects volume and the mute state; Defaults puts
		// the effects volume back to 1.
		lc = Started();
		Assert.Equal(0.3f, Sound(lc.gameObject, "Gold Suck").volume);
		Click("GUI_Pause_Button");
		Run(0.6f);
		Click("Pause_Options");
		Run(0.6f);
		Assert.Null(Find("Options_Sound_Mute"));
		Assert.NotNull(Find("Options_Sound_Unmute"));
		Click("Options_Defaults");
		Assert.Equal(1f, Sound(lc.gameObject, "Gold Suck").volume);
	}

	[Fact]
	public void Job18_ChooseAWeapon() {
		Room(1, "redLeft");
		Run(0.1f);
		// Clicking A opens the weapon choices, and choosing B closes them and selects the triple
		// shot.
		Click("WeaponSelect_A");
		Assert.NotNull(Find("WeaponSelect_B"));
		Click("WeaponSelect_B");
		Assert.Null(Find("WeaponSelect_B"));
		Assert.Equal("weapon_tripleshot", Get<UISprite>("WeaponSelect_A").spriteName);
		Tap(Aim);
		// One tap with the triple shot throws three shurikens, each with a different yaw.
		Assert.Equal(3, Engine.All<Shuriken>().Select(s => s.transform.rotation.eulerAngles.y).Distinct().Count());

		Click("WeaponSelect_A");
		Click("WeaponSelect_C");
		Assert.Equal("weapon_fireshot", Get<UISprite>("WeaponSelect_A").spriteName);
		WaitFor("Ninja_Red(Clone)", 6);
		Run(1f);
		Tap("Ninja_Red(Clone)");
		Run(0.3f);
		// A fire-shot hit leaves two fire clones and kills the ninja.
		Assert.Equal(2, Count("FireShotClone(Clone)"));
		Assert.Equal("2 Ninjas Remain", Text("GUI_Ninjas_Left"));
	}

	[Fact]
	public void Job19_MenusOpenAndReturn() {
		Load();
		// Game time is stopped, yet the menu transitions must still finish within 0.6 seconds of
		// stepped frames.
		Time.timeScale = 0f;
		Click("GUI_Main_Options");
		Assert.Equal("GUI_Menu_Options_BG", CurrentMenu.name);
		Assert.Null(Find("GUI_Main_Start"));
		Run(0.6f);
		Assert.NotNull(Find("Options_Back"));
		Click("Options_Back");
		Assert.Equal("GUI_Main_BG", CurrentMenu.name);
		Run(0.6f);
		Assert.NotNull(Find("GUI_Main_Start"));
		// Popping the last menu leaves no menu active.
		GuiManager.Instance.PopMenu();
		Assert.False(GuiManager.Instance.isMenuActive);
	}

	[Fact]
	public void Job20_LevelSelect() {
		Started();
		Run(2.1f);
		// Escape works only once the game has started; the scene changes on the next step and its
		// buttons are drawn on the step after.
		Engine.Key(KeyCode.Escape);
		Engine.Step();
		Assert.Equal("LevelSelectScene", Engine.LoadedScene);
		Engine.Step();
		Assert.Equal(10, GUI.Drawn.Count(c => c.Key.StartsWith("Level ")));
		// Picking a level loads the game scene with that room as the current level.
		Tap("Level 3");
		Assert.Equal("Level_1_Scene", Engine.LoadedScene);
		Assert.Equal(3, LevelDefinitions.currentLevel);
		Engine.Step();
		Assert.Equal("5 Ninjas Remain", Text("GUI_Ninjas_Left"));
	}

	[Fact]
	public void Job21_TitleShurikenButtons() {
		// Set to 5 beforehand so that the later assert shows the title start button resets play to
		// room 1.
		LevelDefinitions.currentLevel = 5;
		Load("LevelSelectScene");
		Transform shields = Find("Title_Shields").transform;
		iTween spin = shields.GetComponent<iTween>();
		Transform button = Find("Title_Start").transform;
		SwingingDoor door = Get<SwingingDoor>("Door_L");
		Tap("Title_Start");
		// At 0.3 seconds the button spins but the door has not opened yet. At 0.9 seconds the toss
		// is logged, and at 1.2 seconds the door swings.
		Run(0.3f);
		Assert.NotEqual(0f, button.rotation.eulerAngles.z);
		Assert.False(door.enter);
		Run(0.6f);
		Assert.True(Logged("toss shuriken"));
		Assert.NotNull(button.GetComponent<iTween>());
		Run(0.3f);
		Assert.True(door.enter);
		// The shields keep the same spin tween instance throughout.
		Assert.Same(spin, shields.GetComponent<iTween>());
		Assert.NotEqual(0f, shields.rotation.eulerAngles.z);
		Run(0.4f);
		// The two wanted-poster stars must have stuck by 1.6 seconds, and the game scene loads by
		// 2.2 seconds.
		Assert.True(Get<Shuriken>("Wanted_Star_1").isStuck());
		Assert.True(Get<Shuriken>("Wanted_Star_2").isStuck());
		Run(0.6f);
		Assert.Equal("Level_1_Scene", Engine.LoadedScene);
		Assert.Equal(1, LevelDefinitions.currentLevel);
	}

	[Fact]
	public void Job22_PlayAgainText() {
		LevelController lc = Load();
		GameObject text = Find("GUI_PlayAgain");
		// A press tints the text green with red at 0, and releasing restores red to 1.
		text.SendMessage("OnMouseDown");
		Assert.Equal(1f, text.GetComponent<GUIText>().color.g);
		Assert.Equal(0f, text.GetComponent<GUIText>().color.r);
		text.SendMessage("OnMouseUp");
		Assert.Equal(1f, text.GetComponent<GUIText>().color.r);
		// The restart happens on the next step: the old controller is destroyed and a new one
		// exists.
		Engine.Step();
		Assert.True(lc == null);
		Assert.NotNull(Object.FindObjectOfType<LevelController>());
	}

	[Fact]
	public void Job23_Analytics() {
		Load();
		Assert.True(Logged("GA event: game.login"));
		Click("GUI_Main_Options");
		Assert.True(Logged("GA event: Menu:GUI_Menu_Options_BG"));
		// Restart events are logged at milestones: Restart:5 must appear from the fifth call on,
		// and ten calls of each kind never reach Restart:20.
		for (int i = 1; i <= 10; i++) {
			MetricDefinitions.incRestarts();
			Assert.Equal(i >= 5, Logged("GA event: Restart:5"));
			MetricDefinitions.incContinues();
		}
		Assert.True(Logged("GA event: Restart:10"));
		Assert.True(Logged("GA event: Continue:10"));
		Assert.False(Logged("GA event: Restart:20"));
	}

	[Fact]
	public void Job24_LevelSceneEffects() {
		LevelController lc = Load();
		Transform room = Find("RoomA").transform;
		// Flipping the right door's direction makes it slide toward smaller z while the left door
		// moves past 16.5.
		room.FindChild("WallDoor_R").GetComponent<Door>().leftDirection = false;
		Click("GUI_Main_Start");
		// The lamp mesh is built with 10 vertices and 24 triangle indices, which is 8 triangles.
		Assert.Equal(10, room.FindChild("Lamp").GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(24, room.FindChild("Lamp").GetComponent<MeshFilter>().mesh.triangles.Length);
		Run(1f);
		Assert.True(room.FindChild("WallDoor_L").localPosition.z > 16.5f);
		Assert.True(room.FindChild("WallDoor_R").localPosition.z < 15.5f);

		TweenCallback pulse = Get<TweenCallback>("GUI_Score_Label");
		// The score pulse grows above the label's scale of 30, then settles back to exactly 30
		// without logging a tween error.
		pulse.startTween();
		Run(0.2f);
		Assert.True(pulse.transform.localScale.x > 30f);
		Run(0.5f);
		Assert.Equal(30f, pulse.transform.localScale.x, 3);
		Assert.False(Logged("TWEEN ERROR"));

		// In a power-up ninja the icon bobs above 1.75, and the head sits at local y 1.8.
		GameObject ninja = (GameObject)Object.Instantiate(lc.powerUpNinjaPrefab, new Vector3(0, 0, 20), Quaternion.identity);
		Transform icon = ninja.GetComponentInChildren<PowerUpIcon>().transform, head = ninja.transform.FindChild("Armature/Head");
		Run(0.5f);
		Assert.True(icon.position.y > 1.7f + 0.05f);
		Assert.Equal(1.8f, head.localPosition.y, 3);
		GameObject star = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Shuriken"), new Vector3(0, 2, 19), Quaternion.identity);
		// A shuriken hit on the head is sent through ExternalTrigger; it scores 500, spawns one
		// power-up explosion and destroys the icon.
		ninja.GetComponent<NinjaMove>().ExternalTrigger(star.GetComponent<Collider>(), head.GetComponent<Collider>());
		Run(0.1f);
		Assert.Equal(500, lc.score);
		Assert.Equal(1, Count("PowerUpExplosion(Clone)"));
		Assert.True(icon == null);

		// A ninja star's glow material must start pulsing within 0.2 seconds.
		GameObject glow = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("NinjaStar"), new Vector3(0, 9, 20), Quaternion.identity)).transform.FindChild("Glow").gameObject;
		Run(0.2f);
		Assert.True(glow.GetComponent<Renderer>().material.GetFloat("_Pulse") > 0f);

		Gold gold = Object.FindObjectOfType<Gold>();
		// After a win the gold fades out and is gone within 1.5 seconds.
		lc.GameOver(true);
		Run(0.5f);
		Assert.True(gold.GetComponent<Renderer>().material.GetFloat("_Alpha") < 1f);
		Run(1f);
		Assert.True(gold == null);
	}

	[Fact]
	public void Job24_TitleSceneEffects() {
		Load();
		// The ninja rush graphic on the main menu must move within 0.5 seconds.
		Vector3 rush = Find("GUI_Main_NinjaRush").transform.position;
		Run(0.5f);
		Assert.NotEqual(rush, Find("GUI_Main_NinjaRush").transform.position);

		Load("LevelSelectScene");
		Transform gun = Find("Gun").transform, sprite = Find("Title_RotateSprite").transform;
		Run(0.2f);
		// On the level select scene the gun pushes back toward negative z, the sprite rotates, and
		// by 2.2 seconds at least two bullets have spawned.
		Assert.True(gun.position.z < 0f);
		Assert.NotEqual(0f, sprite.rotation.eulerAngles.z);
		Run(2f);
		Assert.True(Count("Bullet(Clone)") >= 2);
		Assert.Equal(1f, Find("Menu_Fadeable").GetComponent<Renderer>().material.GetFloat("_Alpha"));
		// Setting showMenu must run the test menu animation's show within 0.1 seconds.
		Get<TestMenuAnimation>("Test_Menu_Animation").showMenu = true;
		Run(0.1f);
		Assert.True(Logged("TEST SHOW CALLED"));
	}
}

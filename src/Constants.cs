/*
 * Gathers the game's shared fixed values in one static class: analytics event labels, Game Center
 * ids, PlayerPrefs storage keys, tuning numbers for the assembly line and shurikens, weapon ids
 * and names, score bonuses, audio clip names, GUI delays and on-screen text. Other scripts read
 * these members directly and nothing here runs logic. Apart from three static fields, every member
 * is a const. The static fields are the story array, the tip array and the summary colour.
 */
using UnityEngine;

/// <summary>
/// Being static, the class cannot be instantiated. With no access modifier it is internal to its
/// assembly.
/// </summary>
static class Constants
{
	// Google Analytics Event Categories
	public const string GA_EVENT_LEVEL = "Level:";
	/// <summary>
	/// The category prefixes end in a colon. The event names below use dot-separated lowercase
	/// words, except GA_EVENT_STORE_CONT, which uses the colon form.
	/// </summary>
	public const string GA_EVENT_MENU = "Menu:";
	public const string GA_EVENT_BUY = "Buy:";
	
	public const string GA_EVENT_DEATH_GOLD = "death.gold";
	public const string GA_EVENT_DEATH_HIT = "death.hit";
	public const string GA_EVENT_RESTART = "game.restart";
	public const string GA_EVENT_CONT = "game.continue";
	public const string GA_EVENT_WATCH_VID = "game.watchvideo";
	public const string GA_EVENT_STORE_CONT = "Menu:store";
	
	// Google Analytics
	public const string GA_EVENT_LOGIN = "game.login";
	
	public const string GA_EVENT_RELOAD = "player.reload";
	// Google Analytics
	public const string GA_ERROR_LOGIN = "error.login";
	/// <summary>
	/// These two end in a colon like the category prefixes above, not in the dotted form of the
	/// event names.
	/// </summary>
	public const string GA_METRIC_RESTART = "Restart:";
	public const string GA_METRIC_CONTINUE = "Continue:";
	
	
	// Game Center Achievements
	public const string GC_ACHIEVE_LEVEL_5 = "YOUR_ACHIEVEMENT_LEVEL_5_ID";
	public const string GC_ACHIEVE_LEVEL_10 = "YOUR_ACHIEVEMENT_LEVEL_10_ID";
	public const string GC_ACHIEVE_LEVEL_15 = "YOUR_ACHIEVEMENT_LEVEL_15_ID";
	public const string GC_ACHIEVE_LEVEL_20 = "YOUR_ACHIEVEMENT_LEVEL_20_ID";
	public const string GC_ACHIEVE_SUCCESS = "YOUR_ACHIEVEMENT_SUCCESS_ID";
	/// <summary>
	/// These ids must match the identifiers registered with Game Center, or reports made with them
	/// cannot be matched to an achievement or leaderboard.
	/// </summary>
	public const string GC_LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	// Storage Constants
	public const string PLAYER_PREF_GOLD_KEY = "playprefGold";
	/// <summary>
	/// Each key names one PlayerPrefs entry. Renaming a key leaves values already saved under the
	/// old name unread.
	/// </summary>
	public const string PLAYER_PREF_SCORE_KEY = "playprefScore";
	public const string PLAYER_PREF_ROOM_KEY = "playprefRoom";
	public const string PLAYER_PREF_WEAPON_TRIPLE_SHOT_INV_KEY = "playprefTripShotInv";
	public const string PLAYER_PREF_WEAPON_DAGGER_INV_KEY = "playprefDaggerInv";
	public const string PLAYER_PREF_WEAPON_BOMB_INV_KEY = "playprefBombInv";
	public const string PLAYER_PREF_WEAPON_EXP_SHURIKEN_KEY = "playprefExpShurikenInv";
	public const string PLAYER_PREF_FIRST_PLAY = "playprefFirstPlay";
	
	// Starting Continues
	public const int STARTING_NUM_CONTINUES = 3;
	
	// Assembly Line Constants
	public const float ASSEMBLY_LINE_WIDTH = 40.0f;
	/// <summary>
	/// START_X and END_X are centred on zero, and END_X minus START_X is 20 - (-20) = 40. That
	/// equals ASSEMBLY_LINE_WIDTH, so the three must change together.
	/// </summary>
	public const float ASSEMBLY_LINE_START_X = -20.0f;
	public const float ASSEMBLY_LINE_END_X = 20.0f;
	public const float LEVEL_Z = 25.0f;
	
	// Shuriken constants
	public const float MAX_RAY_DIST = 50; // how far on the z axis can you shoot?
	public const float ASSEMBLY_LINE_SPEED = 0.2f; // how fast does the assembly line work?
	public const float SHURIKEN_ALIVE_SECONDS = 2; // how long is a shuriken queued in memory
	public const float SHURIKEN_Z_OFFSET = 3;
	public const float SHURIKEN_INITIAL_FORCE = 1500;
	public const float SHURIKEN_HIT_STRENGTH = 750; // how much force on a ninja?  Or a pickup
	/// <summary>
	/// Shuriken-on-shuriken hits push with half the force used on ninjas or pickups: 375 = 750 / 2.
	/// </summary>
	public const float SHURIKEN_ON_SHURIKEN_HIT_STRENGTH = 375; // how much force when hitting other shurikens

	// delay between shuriken throws
	public const float SHURIKEN_THROW_WAIT_SEC = 0.1f;
	/// <summary>
	/// A zero wait gives no delay between rapid-fire throws, against 0.1 s between normal throws.
	/// </summary>
	public const float RAPID_FIRE_THROW_WAIT_SEC = 0f;
	
	// NOTE: These values synchronize the "Room" translate with the distance constants above.
	public const float ROOM_TRANSLATION_Z = 40.0f;
	
	// Synchronize these values with the Weapon Pickup Prefabs.
	public const int WEAPON_ID_SHURIKEN = 1;
	/// <summary>
	/// The ids run from 1 to 5 without gaps, one per WEAPON_STR_ name below.
	/// </summary>
	public const int WEAPON_ID_BOMB = 2;
	public const int WEAPON_ID_TRIPLE_SHOT = 3;
	public const int WEAPON_ID_DAGGER = 4;
	public const int WEAPON_ID_EXPLODING_SHURIKEN = 5;
	
	public const string WEAPON_STR_SHURIKEN = "Shuriken";
	/// <summary>
	/// The display text for the bomb differs from its constant name, so search by the constant
	/// rather than by the text.
	/// </summary>
	public const string WEAPON_STR_BOMB = "Splinter Cocktail";
	public const string WEAPON_STR_TRIPLE_SHOT = "Triple Shot";
	public const string WEAPON_STR_DAGGER = "Dagger";
	public const string WEAPON_STR_EXPLODING_SHURIKEN = "Exploding Shuriken";
	
	public const string WEAPON_PRE_SHURIKEN = "Prefab_WeaponShuriken";
	public const string WEAPON_PRE_TRIPLE_SHOT = "Prefab_WeaponTripleShot";
	public const string WEAPON_PRE_FIRE_SHOT = "Prefab_WeaponFireShot";
	
	/// <summary>
	/// A negative value, so it cannot collide with any ammo count of zero or more.
	/// </summary>
	public const int WEAPON_INF_AMMO = -1;
	
	// Score Constants
	public const int BONUS_NINJA_POINTS = 500;
	public const int BONUS_HEADSHOT_POINTS = 500;
	public const int BONUS_HANGTIME_POINTS = 500;
	
	/// <summary>
	/// Read as a fraction of 1.0, a 0.1 chance is one in ten.
	/// </summary>
	public const float POWER_UP_CHANCE = 0.1f;
	
	// bonus is the max time you can be awarded in a level
	public const float BONUS_TIME = 1.0f;
	
	// anything above one will make achieved bonus times look bigger.
	public const float BONUS_TEXT_SCALE_FACTOR = 1.0f;
	
	/// <summary>
	/// Evaluates to -1.0 * (40 / 2) + 0.5 = -19.5, half a unit above the negative half-width.
	/// Changing ASSEMBLY_LINE_WIDTH moves this value with it.
	/// </summary>
	public const float SPRITE_GUI_Z = -1.0f * (ASSEMBLY_LINE_WIDTH/2) + .5f;
	public const float SPRITE_GUI_OFFSET_Z = 1.5f;
	public const float END_LEVEL_BANNER_Y = 4.0f;
	public const float END_LEVEL_BANNER_STARTX = 3.0f;
	public const float END_LEVEL_BANNER_ENDX = 9.0f;
	
	// This GUI_CROSSHAIR_DURATION must be synced up with the SpriteAction "FadeOut Duration"
	public const float GUI_CROSSHAIR_DURATION = 1.0f;
	
	// Gold Bag Values
	public const string GOLD_BAG_TAG = "GoldBags";
	public const int STARTING_GOLD = 5;
	
	// Player Tag
	public const string PLAYER_TAG = "PLAYER_TAG";
	public const float NUM_SECONDS_WAIT_LOAD_MAIN_DOORS = 1.0f;
	public const float LEVEL_LOAD_WAIT_SECONDS = 2.0f;
	
	// Shuriken Properties
	public const string SHURIKEN_TAG = "Shuriken";
	/// <summary>
	/// These values are clip names, so their exact spelling and spacing are part of the name. The
	/// same holds for the AUDIO_ constants below, several of which contain spaces.
	/// </summary>
	public const string SHURIKEN_HIT_AUDIO = "ShurikenHit";
	public const string SHURIKEN_NINJA_HIT_AUDIO = "ShurikenHitNinja";
	public const string SHURIKEN_HIT_METAL_AUDIO = "metal-ping";
	
	// Audio Ninjato Motions
	
	public const string AUDIO_PLAYER_FOOTSTEP_SLOW = "FootStepsSlow3";
	public const string AUDIO_PLAYER_FOOTSTEP_FAST = "FootStepsFast3";
	public const string AUDIO_PLAYER_MOTION_WOOSH = "Motion Whoosh 8";
	
	public const string AUDIO_DOOR_SLIDE = "door_slide_lower_jordan";
	public const string AUDIO_GOLD_SUCK = "Gold Suck";
	public const string AUDIO_BONUS_GOLD_CLING_1 = "Game Bonus 3";
	public const string AUDIO_BONUS_GOLD_CLING_2 = "Game Bonus 7";
	
	public const string AUDIO_BONUS_HIYA = "Hoi-yeah2wefx";
		
	/// <summary>
	/// Given in seconds, like the other float delays in this class.
	/// </summary>
	public const float AUDIO_GOLD_SUCK_DELAY = 1.7f;
	
	public const string AUDIO_GUI_RELOAD = "GUI_Reload";
	
	public const string AUDIO_BG = "Gameplay_NGRfullv3";
	
	public const string AUDIO_FADE_IN = "fade in";
	
	public const string AUDIO_MENU_MUSIC = "Menu_Music_Minimal";
	
	public const string AUDIO_MUSIC_GAME_OVER = "Death_gameOVer_2minmal";
	
	/// <summary>
	/// All GUI delays are in seconds. The high-score delay of 2.0 s is the longest, against 1.5 s
	/// for the room label, tip and fade and 0.5 s for a plain label.
	/// </summary>
	public const float GUI_LABEL_DELAY = 0.5f;
	public const float GUI_ROOM_LABEL_DELAY = 1.5f;
	public const float GUI_HIGH_SCORE_DELAY = 2.0f;
	public const float GUI_TIP_DELAY = 1.5f;
	public const float GUI_FADE_DELAY = 1.5f;
	
	// Labels and strings for tweeting, etc.
	public const int MIN_POINTS_TO_CAUSE_TWEEN = 100;
	/// <summary>
	/// The three thresholds rise from 100 to 200 to 500. A score of 300 passes the first two but
	/// not the large burst.
	/// </summary>
	public const int MIN_POINTS_TO_CAUSE_BURST = 200;
	public const int MIN_POINTS_TO_CAUSE_LARGE_BURST = 500;
	public const string GUI_HIGH_SCORE_PREFIX = "High Score ";
	public const string GAME_OVER_WIN_TEXT = "YOU BEAT DEMO!";
	
	// STORY
	public const string STORY_1 = "Evil Ninjas are stealing your gold!";
	public const string STORY_2 = "Tap to Shoot!";
	public const string STORY_3 = "Tap Quickly to Burst Fire!";
	/// <summary>
	/// The in-level story uses a 1.5 s delay, shorter than the 2.5 s MAIN_STORY_DELAY for the
	/// opening story.
	/// </summary>
	public const float STORY_DELAY = 1.5f;
	
	public const string MAIN_STORY_1 = "An evil Ninjitsu clan has attacked your Dojo.";
	public const string MAIN_STORY_2 = "They wish to rob your clan of your gold.";
	public const string MAIN_STORY_3 = "What they didn't count on...";
	public const string MAIN_STORY_4 = "Is You!";
	public const string MAIN_STORY_5 = "Enter the Dojo to defend your honour!";
	public const float MAIN_STORY_DELAY = 2.5f;
	
	/// <summary>
	/// Holds MAIN_STORY_1 to MAIN_STORY_5 in order. Unlike GUI_TIPS it is not readonly, so the
	/// field can be reassigned.
	/// </summary>
	public static string[] MAIN_STORY = {MAIN_STORY_1, MAIN_STORY_2, MAIN_STORY_3, MAIN_STORY_4, MAIN_STORY_5};
	
	public const string STAGE_SUMMARY_LINE_1 = "Finish Time : ";
	public const string STAGE_SUMMARY_LINE_2 = "Your Score : ";
	public const string STAGE_SUMMARY_LINE_3 = "Best Score : ";
	public const string STAGE_SUMMARY_LINE_4 = "Rooms Past : ";
	public const string STAGE_SUMMARY_LINE_5 = "Farthest : Room ";
	public const string STAGE_SUMMARY_LINE_6 = "Gold Collected : ";
	
	// For Title Screen
	public const string STAGE_SUMMARY_LINE_1_TIME = "Finish Time : ";
	/// <summary>
	/// The _TIME, _SCORE, _ROOM and LINE_6_GOLD values repeat the text of the unsuffixed constants
	/// above, so a wording change has to be made in both sets.
	/// </summary>
	public const string STAGE_SUMMARY_LINE_2_SCORE = "Your Score : ";
	public const string STAGE_SUMMARY_LINE_3_SCORE = "Best Score : ";
	public const string STAGE_SUMMARY_LINE_2_HIGH_SCORE = "New High Score!";
	public const string STAGE_SUMMARY_LINE_4_ROOM = "Rooms Past : ";
	public const string STAGE_SUMMARY_LINE_5_ROOM = "Farthest : Room ";
	public const string STAGE_SUMMARY_LINE_4_HIGH_ROOM = "New Farthest Room!";
	public const string STAGE_SUMMARY_LINE_6_GOLD = "Gold Collected : ";
	public const string STAGE_SUMMARY_LINE_7_GOLD = "Total Gold : ";
	
	
	public const string GUI_SUMMARY_GAME_OVER = "GAME OVER";
	
	/// <summary>
	/// Color is a struct and cannot be const, so this is a static field. Its alpha of 255/255 is
	/// 1.0, fully opaque, and its channels are red 1.0, green 0.724 and blue 0.
	/// </summary>
	public static Color SUMMARY_HIGH_SCORE_COLOR = new Color(1.0f, 0.724f, 0.0f, 255.0f / 255.0f);
	
	public const string GUI_EXTRA_LOSE_GOLD = "Don't let the Ninjas steal the gold!";
	
	public const string GUI_TIP_PREFIX = "";
	
	/// <summary>
	/// Holds five tips. The readonly keyword stops the field from being reassigned, but its
	/// elements can still be replaced.
	/// </summary>
	public static readonly string[] GUI_TIPS = {"Tap Quickly to Burst Fire!", "Tap Too Fast And You Will Be Sorry",
					"Gold Ninjas Carry Special Bonuses", "Shoot to Deflect Incoming Projectiles", "Green Ninjas Don't Pick Up Gold"};
	
	public const string GUI_EXTRA_RAND_WISDOM_1 = "Visualize the fly!";
	public const string GUI_EXTRA_RAND_WISDOM_2 = "See the forest through the trees.";
	
}

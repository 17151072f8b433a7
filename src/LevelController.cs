/*
 * Runs a level-based ninja shooting game. Awake reads the level and strategy JSON from Resources
 * and builds static lookup tables of path roots, ninja prefabs and strategies, in that order,
 * because each parse step checks names against the tables built before it. Start or StartGame then
 * runs GameStart, which resets the level state and starts the StandardSpawn loop. That loop
 * repeatedly picks a weighted random Strategy, and each of its StrategyActions spawns a ninja on a
 * path after a delay. KillNinja, removeGold and StrategyAction.Run all update the shared counters
 * ninjasRemaining, ninjasActiveByType, NinjasActive and totalNinjasRemaining, and GameOver either
 * prepares the second room for NextLevel or shows the loss banner and summary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Soomla.Store;
using Soomla.Profile;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GooglePlayGames;

public class LevelController : MonoBehaviour {

    /// <summary>
    /// Thrown by RandomPath when the random draw is not below the running sum of any path's odds,
    /// which happens when the odds add up to less than the draw.
    /// </summary>
    [Serializable]
    public class RandomPathNotFound : Exception {

        public RandomPathNotFound () {}
    }

    /// <summary>
    /// Thrown by RandomStrategy when no entry is returned. StandardSpawn catches it and logs
    /// strategyName, which RandomStrategy does not set.
    /// </summary>
    public class StrategyNotFound : Exception {

        public StrategyNotFound () {}

        public string strategyName { get; set; }
    }

    /// <summary>
    /// Index into LevelDefinitions.STAGES, read once in Awake to choose currentStage. currentStage
    /// supplies the first-play story lines and numberOfLevels, which GameOver uses to decide when
    /// the last level is beaten.
    /// </summary>
    public int stage; // stage 1 ninja 
    /// <summary>
    /// Sum of the per-type counts in ninjasRemaining. It is set in Awake and LevelStart and drops
    /// by one on each regular kill. When it reaches 0, KillNinja ends the level as completed, and
    /// StandardSpawn leaves its loop.
    /// </summary>
    public int totalNinjasRemaining { get; set; }
    /// <summary>
    /// Live ninjas of all types together. StrategyAction.Run raises it, and KillNinja or
    /// setNinjaActive(false) lowers it. StandardSpawn only spawns while it is below
    /// totalNinjasRemaining.
    /// </summary>
    public int NinjasActive { get; set; }
    public int totalNinjasKilled { get; set; }
    public int score { get; set; }

    /// <summary>
    /// Live count per ninja type. StrategyAction.Run adds each key the first time that type spawns,
    /// and LevelStart clears the whole map. Callers that index it directly, such as setNinjaActive
    /// and KillNinja, need the type to have spawned this level, or the indexer throws.
    /// </summary>
    private Dictionary<string, int> ninjasActiveByType = new Dictionary<string, int> ();
    private LevelDefinitions.Stage currentStage;

    /// <summary>
    /// Coroutine factory type. gameLoop stores StandardSpawn, and GameStart calls it to get a fresh
    /// enumerator for each level.
    /// </summary>
    private delegate IEnumerator Delayed ();
    private Delayed gameLoop;
    private bool facebookAuthenticated = false;
    
    /// <summary>
    /// Moves the per-type count and the overall count by the same +1 or -1 so the two stay in step.
    /// ninjaType must already be a key in ninjasActiveByType.
    /// </summary>
    public void setNinjaActive(string ninjaType, bool active) {
        int increment;
        if(active) {
            increment = 1;
        } else {
            increment = -1;
        }
        ninjasActiveByType [ninjaType] += increment;
        NinjasActive += increment;
    }

    public GUIText timerText;
    public GUIText gameOverText;

    public GameObject powerUpNinjaPrefab;
    public GameObject roomPrefab;
    public GameObject lightPrefab;
    public GameObject goldPrefab;
    public BannerSprite bannerSprite;
    /// <summary>
    /// Base points for a regular kill, multiplied by the current combo count bonusHits in
    /// KillNinja.
    /// </summary>
    public int scoreIncrement;
    /// <summary>
    /// Points added for each object tagged "Gold" that is still in the scene when a level is
    /// completed.
    /// </summary>
    public int scoreGoldIncrement;
    public float bonusTextDuration = 1f;
    private LevelDefinition level;

    private bool gameActive = false;
    private bool levelSelect = false;

    private List<GameObject> stageSummaryGUI = new List<GameObject> ();

    /// <summary>
    /// Static so the nested LevelDefinition and StrategyMap helpers can read it. Each Awake
    /// rebuilds it.
    /// </summary>
    private static Dictionary<string, Transform> availablePaths;
    private List<KeyValuePair<Transform, double>> activePaths;
    private List<KeyValuePair<string,List<KeyValuePair<Transform,double>>>> activeNinjas;

    public Dictionary<string,GameObject> ninjaPrefabMap;
    private static Dictionary<string, GameObject> availableNinjas;
    private static Dictionary<string, Strategy> availableStrategies;
    private List<KeyValuePair<Strategy, double>> activeStrategies;
    private Dictionary<string, int> ninjasRemaining;

    /// <summary>
    /// Parallel arrays set in the Inspector that Awake pairs by index into availableNinjas. The
    /// values array must be at least as long as the keys array, and a duplicate key makes
    /// Dictionary.Add throw.
    /// </summary>
    public string[] availableNinjaPrefabKeys;
    public GameObject[] availableNinjaPrefabValues;

    /// <summary>
    /// One shared Random used for strategy picks and the power-up roll, created again in each
    /// Awake.
    /// </summary>
    private static System.Random levelRandomNumber;
    private TextAsset rawLevelAsset;
    private UILabel centerText;
    private UILabel extraText;
    private UILabel scoreText;
    private TweenCallback scoreTween;
    private UILabel tipText;
    private UILabel ninjaRemText;
    private TweenCallback ninjaRemTween;

    private UILabel bonusTextPrefab;
    private AnimatedGuiElement summaryBG;
    private AnimatedGuiElement mainMenu;
    private List<GameObject> inGameGuiList;

    /// <summary>
    /// Length of the last level in whole seconds, rounded up in GameOver. totalTime adds these up
    /// across levels.
    /// </summary>
    private int stageCompleteTime = 0;
    private int totalTime;
    /// <summary>
    /// Count of gold objects left when levels were completed during this scene's run.
    /// UpdateSavedData adds it to the stored total.
    /// </summary>
    private int currentGold = 0;
    private int highScore;
    private int highStage;
    private int totalGold;
    /// <summary>
    /// Distance between the two rooms along z. NextLevel moves the player and paths forward by one
    /// offset and moves the old room by two, so the rooms leapfrog each other.
    /// </summary>
    private Vector3 roomOffset = new Vector3 (0.0f, 0.0f, Constants.ROOM_TRANSLATION_Z);

    private bool summaryVisible = false;

    private AudioSource audioGoldSuck;
    private AudioSource audioGameBonusGoldCling;
    private AudioSource audioBgMusic;
    private AudioSource audioFadeIn;
    private AudioSource audioMenuMusic;
    private AudioSource audioDoorSlide;
    private AudioSource audioGameOver;

    private AudioManager audioManager;
    private BannerSprite bannerPlayAgain;

    private GameObject roomA;
    private GameObject roomB;
    private Light lightA;
    private Light lightB;
    private RoomDef activeRoom;
    private RoomDef nextRoom;

    private MyPlayer player;
    private GameObject paths;
    /// <summary>
    /// Combo state. bonusActive is true while an ApplyBonus window is open, bonusHits counts kills
    /// in the current combo, and newHit records whether a kill came during the current window
    /// period.
    /// </summary>
    private bool bonusActive = false;
    private int bonusHits = 0;
    private bool newHit = false;
    private float bonusTime = Constants.BONUS_TIME;
    private float levelStartTime;
    private float powerUpChance = Constants.POWER_UP_CHANCE;
	private GameObject mainScore;

    /// <summary>
    /// Gold piles the ninjas can still take. removeGold lowers it, reaching 0 ends the game as a
    /// loss, and LevelStart resets it.
    /// </summary>
    private int goldRemaining = Constants.STARTING_GOLD;

    /// <summary>
    /// Wraps one of the two physical rooms with its light, wall doors, exit doors and gold spawn
    /// point, so the controller can turn a room on, move it and reset it as a single unit.
    /// </summary>
    private class RoomDef {
        
        private Light lighting;
        private GameObject room;
        private List<Door> doors = new List<Door> ();
        private List<SwingingDoor> exitDoors = new List<SwingingDoor> ();
        private Transform goldPosition;
        private GameObject goldPrefab;
        private string name;
        private AudioSource audioDoorSlideClip;
        private Door leftDoor;
        private Door rightDoor;

        public RoomDef (GameObject room, Light lighting, GameObject goldPrefab, 
            string name, AudioSource doorSlide) {
            this.goldPrefab = goldPrefab;
            this.name = name;
            this.room = room;
            this.lighting = lighting;
            this.audioDoorSlideClip = doorSlide;
            // Looks the doors up once at construction, so doors added to the room later are not
            // tracked.
            getDoors (room.transform);
            // FindChild searches direct children only, so the room must have a child named GoldPos
            // for PreWarm to work.
            goldPosition = room.transform.FindChild ("GoldPos");
        }

        /// <summary>
        /// GetComponentInChildren&lt;Transform&gt;() returns the parent's own Transform, and
        /// enumerating a Transform yields its direct children. The recursion therefore walks the
        /// whole hierarchy depth-first and collects doors at any depth.
        /// </summary>
        private void getDoors(Transform parent) {
            foreach (Transform t in parent.GetComponentInChildren<Transform>()) {
                
                if (t.tag.Equals("WallDoor")) {
                    doors.Add (t.GetComponent<Door>());
                } else if (t.tag.Equals("ExitDoor")) {
                    exitDoors.Add (t.GetComponent<SwingingDoor>());
                }

                getDoors(t);
            }
        }

        /// <summary>
        /// Makes the next room visible before the player moves into it, and places a fresh gold
        /// pile at GoldPos.
        /// </summary>
        public void PreWarm () {
            lighting.enabled = true;
            room.SetActive (true);
            Instantiate (goldPrefab, goldPosition.position, Quaternion.identity);
        }

        /// <summary>
        /// Wall doors stay disabled until LevelStart calls this, so a pre-warmed room is inert
        /// until its level begins.
        /// </summary>
        public void EnableRoom() {
            if (audioDoorSlideClip != null) {
                audioDoorSlideClip.Play ();
            }
            foreach (Door d in doors) {
                d.enabled = true;
            }
        }

        /// <summary>
        /// Returns the room to its dormant state: light off, every door reset, wall doors disabled,
        /// object deactivated. NextLevel calls it before moving the room ahead for reuse.
        /// </summary>
        public void Reset() {
            lighting.enabled = false;
            foreach( Door d in doors ) {
                d.Reset();
                d.enabled = false;
            }
            foreach ( SwingingDoor sd in exitDoors ) {
                sd.Reset();
            }
            room.SetActive (false);
        }

        /// <summary>
        /// Sets the enter flag on every exit door in the room. GameOver calls it on a completed
        /// level, after the next room has been pre-warmed.
        /// </summary>
        public void Exit () {
            foreach( SwingingDoor sd in exitDoors ) {
                sd.enter = true;
            }
        }

        /// <summary>
        /// Moves the room and its light by the same delta so the light stays aligned with the room.
        /// The local roomOffset hides the controller field of the same name.
        /// </summary>
        public void Translate (Vector3 delta) {
            Vector3 roomOffset = room.transform.position;
            roomOffset += delta;
            room.transform.position = roomOffset;

            Vector3 lightingOffset = lighting.transform.position;
            lightingOffset += delta;
            lighting.transform.position = lightingOffset;
        }

        public string ToString () {
            return name;
        }
    }

    private void Awake() {
        // Paths and ninja prefabs are registered first because getNinjasToKill, populateStrategies
        // and findActiveStrategies below look names up in these tables.
        availablePaths = new Dictionary<string, Transform> ();
        foreach( GameObject go in GameObject.FindGameObjectsWithTag("Pathroot") ) {
            // Keyed by the GameObject name, so two path roots with the same name leave only the
            // last one found.
            availablePaths[go.name] = go.transform;
        }

        availableNinjas = new Dictionary<string, GameObject> ();
        for (int i = 0; i < availableNinjaPrefabKeys.Length; i++) {
            availableNinjas.Add (availableNinjaPrefabKeys [i], availableNinjaPrefabValues [i]);
        }

        levelRandomNumber = new System.Random();
        Application.targetFrameRate = 60;
        audioManager = FindObjectOfType<AudioManager>();
		// These PlayerPrefs keys are the same ones UpdateSavedData writes. A value of 0 means no
		// record has been saved yet.
		highScore = PlayerPrefs.GetInt ("playprefScore", 0);
        highStage = PlayerPrefs.GetInt ("playprefRoom", 0);
        totalGold = PlayerPrefs.GetInt ("playprefGold", 0);
        score = LevelDefinitions.startingScore;

        // Sources are matched by clip name. A source whose clip name matches none of the branches
        // is ignored. Music sources set ignoreListenerPause so they keep playing while the
        // AudioListener is paused.
        AudioSource[] audioSources = gameObject.GetComponents<AudioSource> ();
        foreach (AudioSource aS in audioSources) {
            if (aS.clip.name.Equals ("Gold Suck")) {
                audioGoldSuck = aS;
                audioManager.RegisterSound(audioGoldSuck, AudioManager.AUDIO_TYPE.SFX, true);
            } else if (aS.clip.name.Equals ("Game Bonus 7")) {
                audioGameBonusGoldCling = aS;
                audioManager.RegisterSound(audioGameBonusGoldCling, AudioManager.AUDIO_TYPE.SFX, true);
            } else if (aS.clip.name.Equals("Gameplay_NGRfullv3")) {
                audioBgMusic = aS;
                audioBgMusic.ignoreListenerPause = true;
                audioManager.RegisterSound(audioBgMusic, AudioManager.AUDIO_TYPE.MUSIC, false);
            } else if (aS.clip.name.Equals("fade in")) {
                audioFadeIn = aS;
                audioFadeIn.ignoreListenerPause = true;
                audioManager.RegisterSound(audioFadeIn, AudioManager.AUDIO_TYPE.MUSIC, false);
            } else if (aS.clip.name.Equals ("Menu_Music_Minimal")) {
                audioMenuMusic = aS;
                audioMenuMusic.ignoreListenerPause = true;
                audioManager.RegisterSound (audioMenuMusic, AudioManager.AUDIO_TYPE.MUSIC, false);
            } else if (aS.clip.name.Equals("door_slide_lower_evteno")) {
                audioDoorSlide = aS;
                audioManager.RegisterSound(audioDoorSlide, AudioManager.AUDIO_TYPE.SFX, true);
            } else if (aS.clip.name.Equals("Death_gameOVer_2minmal")) {
                audioGameOver = aS;
                audioManager.RegisterSound(audioGameOver, AudioManager.AUDIO_TYPE.MUSIC, false);
            }
        }

        this.summaryVisible = false;
        this.mainMenu = GameObject.Find ("GUI_Main_BG").GetComponent<AnimatedGuiElement> ();
        this.centerText = GameObject.Find ("CenterText").GetComponent<UILabel> ();
        this.centerText.gameObject.SetActive (false);

        this.extraText = GameObject.Find ("GUI_ExtraText").GetComponent<UILabel> ();
        this.extraText.gameObject.SetActive (false);

        this.tipText = GameObject.Find ("GUI_TipText").GetComponent<UILabel> ();
        this.tipText.gameObject.SetActive (false);

        this.scoreText = GameObject.Find ("GUI_Score_Label").GetComponent<UILabel> ();
        this.scoreTween = scoreText.gameObject.GetComponent<TweenCallback>();
	
        this.ninjaRemText = GameObject.Find ("GUI_Ninjas_Left").GetComponent<UILabel>();
        this.ninjaRemTween = ninjaRemText.gameObject.GetComponent<TweenCallback>();

        // add summary panel
        GameObject summaryRoot = GameObject.Find("GUI_Summary_Root");

        // Only direct children of the summary root that carry the GUI_Summary tag become part of
        // the panel that DisplaySummaryPanel fills and HideSummaryPanel hides.
        foreach( Transform child in summaryRoot.transform ) {
            if (child.CompareTag ("GUI_Summary")) {
                stageSummaryGUI.Add (child.gameObject);

                if(child.gameObject.name.Equals("Summary_BG")) {
                    summaryBG = child.gameObject.GetComponent<AnimatedGuiElement>();
                }
            }
        }

        this.bonusTextPrefab = GameObject.Find("Bonus_Text_NGUI").GetComponent<UILabel>();
        this.bonusTextPrefab.gameObject.SetActive(false);

        // stage must be a valid index into STAGES, or this line throws.
        this.currentStage = LevelDefinitions.STAGES [stage];
        totalNinjasKilled = 0;

        string level = LevelDefinitions.currentLevel.ToString();
        // The level number is padded to three digits. For example, 7 gives "Levels/level-007" and
        // 12 gives "Levels/level-012". PadLeft never truncates, so 1234 gives "level-1234". If the
        // asset is missing, rawLevelAsset is null and the next line throws.
        level = "Levels/level-" + level.PadLeft( 3, '0' );
        this.rawLevelAsset = Resources.Load (level) as TextAsset;

        this.level = LevelDefinition.Deserialize (rawLevelAsset.text);
        this.ninjasRemaining = LevelDefinition.getNinjasToKill (this.level);
        this.totalNinjasRemaining = 0;

        foreach( int ninjaCount in ninjasRemaining.Values ) {
            this.totalNinjasRemaining += ninjaCount;
        }

        TextAsset strategies = Resources.Load ("Strategies/strategies") as TextAsset;
        StrategyMap strategyMap = StrategyMap.Deserialize(strategies.text);
        // Builds the master strategy table. It must run after availableNinjas and availablePaths
        // exist, because each action is checked against both.
        availableStrategies = strategyMap.populateStrategies ();

        // Gives the level its own copies of the strategies it names, with the odds from the level
        // file. This requires availableStrategies from the line above.
        activeStrategies = LevelDefinition.findActiveStrategies(this.level);

        Debug.Log ("number of strategies foudn: " + activeStrategies.Count);

        this.gameLoop = StandardSpawn;

        this.player = GameObject.FindGameObjectWithTag ("Player").GetComponent<MyPlayer> ();
        if (player == null) {
            Debug.LogError ("Player does not have player component for some reason!");
        }

        this.paths = GameObject.FindGameObjectWithTag ("Paths");

        // START SET UP DUAL ROOM SYSTEM
        this.roomA = GameObject.Find ("RoomA");
        Vector3 roomBPos = roomA.transform.position;
        roomBPos.z += Constants.ROOM_TRANSLATION_Z;
        this.roomB = (GameObject) Instantiate(this.roomPrefab, roomBPos, this.roomPrefab.transform.localRotation);

        this.lightA = GameObject.Find ("Lighting/centerLight").GetComponent<Light> ();
        Vector3 lightBPos = this.lightA.transform.position;
        lightBPos.z += Constants.ROOM_TRANSLATION_Z;
        this.lightB = ((GameObject) Instantiate(this.lightPrefab, lightBPos, Quaternion.identity)).GetComponent<Light> ();
        this.lightB.enabled = false;

        // activeRoom is where play happens and nextRoom is pre-warmed on completion. NextLevel
        // swaps the two.
        this.activeRoom = new RoomDef (roomA, lightA, goldPrefab, "roomA", audioDoorSlide);
        this.nextRoom = new RoomDef (roomB, lightB, goldPrefab, "roomB", audioDoorSlide);
        this.roomB.SetActive(false);

        // END SET UP DUAL ROOM SYSTEM
    }

	/// <summary>
	/// Stores the new value so DisplaySummaryPanel compares against it. The main label only updates
	/// if Start has already found it.
	/// </summary>
	public void SetHighScoreText(int newScore) {
		this.highScore = newScore;
		if (mainScore != null) {
			mainScore.GetComponent<UILabel>().text = "High Score: " + highScore.ToString();
		}
	}

    private void Start() {

        // The static flag means platform activation, login and profile setup happen only in the
        // first Start while the flag is false. The flag is set right after the calls are made, so
        // it does not wait for the asynchronous login result.
        if (!LevelDefinitions.SOCIAL_INITIALIZED) {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
            if ( !Social.localUser.authenticated ) {
                Social.localUser.Authenticate((bool success) => {
                    if (success) {
                        GA.API.Design.NewEvent("game.login");
                    } else {
                        GA.API.Design.NewEvent("error.login");
                        Debug.LogError("Failed to login to Game Center");
                    }
                    return;
                });  
            }
            // Initialize SOOMLA Profile
            try {
                SoomlaProfile.Initialize();
            } catch ( System.Exception ) {
                Debug.LogError ("Exception caught during Soomla login.");
            }
            LevelDefinitions.SOCIAL_INITIALIZED = true;
        }

        // Undoes any pause left over from a previous run, so the game clock and audio start
        // unpaused.
        Time.timeScale = 1.0f;
        LevelDefinitions.PAUSED = false;
        if (audioManager != null) {
            audioManager.Pause(false);
        }

        GuiManager.Instance.PopAllMenus ();

        GameObject pauseScore = GameObject.Find ("GUI_Menu_Pause_Label_Score");
		if (pauseScore != null) {
            // The high score is written into the pause menu label, which is then hidden until that
            // menu is shown.
            pauseScore.GetComponent<UILabel>().text = highScore.ToString();
			pauseScore.SetActive(false);
		}
    
		mainScore = GameObject.Find ("GUI_Main_Label_Score");
		if(mainScore != null) {
			mainScore.GetComponent<UILabel>().text = "High Score: " + highScore.ToString();
		}
        AnimatedGuiElement startMenu = GameObject.Find ("GUI_Main_BG").GetComponent<AnimatedGuiElement>();
        GuiManager.Instance.SetCurrentMenu (startMenu);

        // On first play, the menu music and animated story play, and StartGame waits for an
        // external call. Later plays go straight to StartGame.
        if (LevelDefinitions.firstPlay) {

            if (audioMenuMusic != null) {
                audioMenuMusic.Play ();
            }

            AnimatedGuiElement story = GameObject.Find ("GUI_Main_Story").GetComponent<AnimatedGuiElement> ();
            if (story != null) {
                StartCoroutine (DisplayAnimatedStory (story, Constants.MAIN_STORY, Constants.MAIN_STORY_DELAY, true));
            }

            this.inGameGuiList = new List<GameObject> ();
            // disable other UI for first stage
            String[] anchors = { "AnchorBottom", "AnchorBottomRight", "AnchorTopLeft", "AnchorTopRight" };
            foreach (String anchor in anchors) {
                Transform root = GameObject.Find (anchor).transform;
                foreach (Transform t in root) {
                    // Records only the HUD children that were active, so StartGame turns back on
                    // exactly those.
                    if (t.gameObject.activeSelf) {
                        inGameGuiList.Add (t.gameObject);
                        t.gameObject.SetActive (false);
                    }
                }
            }
        } else {
            StartGame();
        }
    }

    /// <summary>
    /// Starts a level from the menu. It closes the menus, restores the HUD on first play or shows a
    /// tip on later plays, schedules the music and launches GameStart with the spawn loop.
    /// </summary>
    public void StartGame() {
        GuiManager.Instance.PopAllMenus ();
        LevelDefinitions.SUMMARY_PANEL_ACTIVE = false;

        AnimatedGuiElement start_menu = GameObject.Find ("GUI_Main_BG").GetComponent<AnimatedGuiElement> ();
        start_menu.Final ();

        // inGameGuiList is only filled in Start's first-play branch. GameStart clears firstPlay
        // after StartWait, so this branch runs once.
        if (LevelDefinitions.firstPlay) {
            foreach (GameObject go in inGameGuiList) {
                go.SetActive (true);
            }
            StartCoroutine (DisplayStory ());
        } else {
            // Start Tip Text updating w/ a new tip
            StartCoroutine(UpdateGuiText(tipText, Constants.GUI_TIPS[LevelDefinitions.tipId], Constants.GUI_TIP_DELAY));
            LevelDefinitions.tipId++;
            LevelDefinitions.tipId = LevelDefinitions.tipId % Constants.GUI_TIPS.Length;

            // Updating High Score Text
            if (highScore != 0) {
                // The high score text reuses tipText and starts 3 seconds later, replacing the
                // tip's text.
                IEnumerator en = UpdateGuiText (tipText, "High Score " + highScore, Constants.GUI_HIGH_SCORE_DELAY);
                StartCoroutine (StartDelayed (en, 3.0f));
            }
        }

        if (audioMenuMusic != null) {
            audioMenuMusic.Stop ();
        }

        // The background music starts half a second later through Invoke by method name, so
        // renaming StartBGMusic breaks this call silently.
        Invoke("StartBGMusic", 0.5f);
        StartCoroutine (GameStart (gameLoop));
        player.SetGameStart (true);
    }

    private void StartBGMusic() {
        // Schedules playback at the current DSP time, which makes the music start as soon as
        // possible on the audio clock.
        double startTime = AudioSettings.dspTime;
        audioBgMusic.PlayScheduled(startTime);
    }

    private void PlayGameOverSound() {
        audioBgMusic.Stop ();
        audioGameOver.Play ();
    }

    private void Update() {

        // Shows the summary once after a loss. bannerPlayAgain is only created in GameOver's loss
        // branch, and summaryVisible stops the panel from opening again on later frames.
        if (!gameActive && bannerPlayAgain != null && bannerPlayAgain.isComplete() && !summaryVisible) {
            gameOverText.enabled = true;
            summaryVisible = true;
            DisplaySummaryPanel ("GAME OVER");
        }

    }

    /// <summary>
    /// After half a second, spawns a power-up ninja at the first waypoint under a fixed path root.
    /// That root must be among the registered Pathroot objects.
    /// </summary>
    private IEnumerator SpawnPowerup() {
        yield return new WaitForSeconds (0.5f);

        Transform path = availablePaths ["PathRoot_LeftRear_Powerup"];
        Vector3 startPos = path.GetChild (0).position;

        GameObject ninjaGo = (GameObject) Instantiate(powerUpNinjaPrefab,
                                                      startPos, 
                                                      powerUpNinjaPrefab.transform.rotation);
        ninjaGo.GetComponent<SimplePathfinder>().waypointRoot = path;
    }

    /// <summary>
    /// Roulette-wheel pick. It adds up the odds until the draw falls below the running sum. For
    /// example, with odds 0.5, 0.3 and 0.2 and a draw of 0.65, the sum reaches 0.5 (no) and then
    /// 0.8 (yes), so the second strategy is chosen. The same draw also rolls for a power-up, which
    /// spawns when the draw is below powerUpChance.
    /// </summary>
    private Strategy RandomStrategy () {
        double ranValue = levelRandomNumber.NextDouble ();
        double cummalativeOdds = 0.0;
        int index = 0;

        // The loop runs over an array copy, so removing entries from the live list inside the loop
        // does not break the enumeration.
        foreach( KeyValuePair<Strategy,double> entry in activeStrategies.ToArray() ) {
            cummalativeOdds += entry.Value;
            if (ranValue < cummalativeOdds) {
                if (entry.Key.checkAvailable (this)) {
                    if (ranValue < powerUpChance) {
                        StartCoroutine (SpawnPowerup ());
                    }
                    return entry.Key;
                } else {
                    // this strategy is no longer available
                    activeStrategies.RemoveAt(index);
                    // Shares the removed entry's odds equally among the entries left. For example,
                    // removing 0.3 from 0.5, 0.3 and 0.2 adds 0.15 to each of the other two,
                    // giving 0.65 and 0.35.
                    double p_prime = entry.Value / activeStrategies.Count;
                    for (int i = 0, len = activeStrategies.Count; i < len; i++) {
                        KeyValuePair<Strategy, double> curPair = activeStrategies.ElementAt(i);
                        activeStrategies[i] = new KeyValuePair<Strategy,double> ( curPair.Key, curPair.Value + p_prime );
                    }
                }
            } else {
                index++;
            }
        }
        throw new StrategyNotFound ();
    }

    /// <summary>
    /// Cumulative pick over path odds, using the same method as RandomStrategy. The odds should add
    /// up to 1, or draws above their total throw RandomPathNotFound.
    /// </summary>
    private Transform RandomPath(System.Random randomNumber, List<KeyValuePair<Transform,double>> activePaths) {

        double ranValue = randomNumber.NextDouble();
        double cummalativeOdds = 0.0;

        foreach( KeyValuePair<Transform,double> entry in activePaths ) {
            cummalativeOdds += entry.Value;
            if (ranValue < cummalativeOdds) {
                return entry.Key;
            }
        }

        throw new RandomPathNotFound();
    }

    /// <summary>
    /// Main spawn loop. Every SpawnWait seconds it runs one random strategy, but only while the
    /// live count is below the number of kills still needed. gameActive is checked again after the
    /// wait because GameOver may have run during it.
    /// </summary>
    private IEnumerator StandardSpawn() {

        while (totalNinjasRemaining > 0 && gameActive) {
            yield return new WaitForSeconds(level.SpawnWait);

            if (gameActive && NinjasActive < totalNinjasRemaining) {

                try {
                    Strategy strat = RandomStrategy ();
                    strat.Run (this);
                } catch ( StrategyNotFound exc ) {
                    Debug.LogError ("strategy not found during spawn. caught exception: " + exc.strategyName);
                    StandardSpawn();
                }
            }
        }
        Debug.Log ("standard spawn complete for level : " + LevelDefinitions.currentLevel);
    }

    /// <summary>
    /// Handles a kill reported by a ninja. A "gold" ninja only adds bonus points and leaves the
    /// counters alone. A regular kill lowers every counter, may add a hangtime or headshot bonus,
    /// and extends the combo. The score added is points + scoreIncrement × bonusHits.
    /// </summary>
    public void KillNinja(string ninjaType, Vector3 position, Collider collider, 
        NinjaMove.NinjaAction action) {

        if (gameActive) {
            int points = 0;

            if (ninjaType.Equals ("gold")) {
                // mystery ninja
                points += Constants.BONUS_NINJA_POINTS;
                StartCoroutine (ShowBonusText (position, "BONUS!", audioGameBonusGoldCling));
                if (audioGoldSuck != null) {
                    audioGoldSuck.Play ();
                }
            } else {
                // regular ninja
                this.totalNinjasKilled++;
                // ninjaType must be a key in both ninjasRemaining and ninjasActiveByType, which
                // holds for any type that was spawned by a StrategyAction this level.
                this.totalNinjasRemaining--;
                this.ninjasRemaining [ninjaType]--;
                this.ninjasActiveByType [ninjaType]--;
                this.NinjasActive--;

                bool isSpecialHit = false;

                // Jump is checked before headshot, so a headshot on a jumping ninja scores only
                // the hangtime bonus.
                if (action == NinjaMove.NinjaAction.JUMP) {
                    isSpecialHit = true;
                    StartCoroutine (ShowBonusText (position, "HANGTIME!", audioGameBonusGoldCling));
                    points += Constants.BONUS_HANGTIME_POINTS;
                } else if (collider.gameObject.name.Equals ("Head")) {
                    isSpecialHit = true;
                    StartCoroutine (ShowBonusText (position, "HEADSHOT!", audioGameBonusGoldCling));
                    points += Constants.BONUS_HEADSHOT_POINTS;
                }

                // If no combo window is open, this kill starts one at 1 hit. Otherwise the count
                // goes up and newHit keeps the window open. For example, kills at 0s, 1s and 1.5s
                // with a 2s bonusTime give bonusHits 1, 2 and 3. The "xN" text is skipped on
                // special hits because all bonus text shares one label.
                if (!bonusActive) {
                    StartCoroutine (ApplyBonus ());
                    bonusHits = 1;
                } else {
                    bonusHits++;
                    newHit = true;
                    if (!isSpecialHit) {
                        StartCoroutine (ShowBonusText (position, "x" + bonusHits.ToString (), audioGameBonusGoldCling));
                    }
                }
            }
            // For a gold ninja, bonusHits is not changed here and still holds its last value. For
            // example, with a headshot as the third combo kill and scoreIncrement 10, the score
            // gain is BONUS_HEADSHOT_POINTS + 30.
            UpdateScoreGui (points + (scoreIncrement * bonusHits));
            ninjaRemText.text = totalNinjasRemaining + " Ninjas Remain";
            if(ninjaRemTween != null) {
                ninjaRemTween.startTween();
            }
            if (totalNinjasRemaining == 0) {
                GameOver (true);
            }
        }
    }

    /// <summary>
    /// Keeps the combo open in bonusTime periods. At the end of each period, a kill that arrived
    /// during it starts another period. For example, with bonusTime 2, kills at 0s and 0.5s keep
    /// the window to 4s, where no new hit is found and bonusActive is cleared.
    /// </summary>
    private IEnumerator ApplyBonus() {
        bonusActive = true;
        newHit = false;
        yield return new WaitForSeconds (bonusTime);
        if (newHit) {
            StartCoroutine (ApplyBonus ());
        } else {
            bonusActive = false;
        } 
    }

    /// <summary>
    /// Moves one shared label to the kill's on-screen spot. The world position is turned into a
    /// screen point by the main camera, then back into world space by the GUI camera. Calls that
    /// overlap move the same label, and the first one to finish hides it.
    /// </summary>
    private IEnumerator ShowBonusText ( Vector3 position, string text, AudioSource audioGameBonus ) {
        bonusTextPrefab.gameObject.SetActive (true);
 
        Camera guiCam = GameObject.Find("GUICam").GetComponent<Camera>();
        Vector2 screenPos = Camera.main.WorldToScreenPoint(position);
        bonusTextPrefab.transform.position = guiCam.ScreenToWorldPoint(screenPos);
        bonusTextPrefab.text = text;

        bonusTextPrefab.gameObject.GetComponent<TweenCallback>().startTween();

        if (audioGameBonus != null) {
            audioGameBonus.Play ();
        }

        yield return new WaitForSeconds (bonusTextDuration);
        bonusTextPrefab.gameObject.SetActive (false);

    }

    /// <summary>
    /// Each gold pile taken lowers the count by one. Reaching 0 ends the level as a loss, and
    /// GameOver then shows the gold hint.
    /// </summary>
    public void removeGold() {
        goldRemaining--;

        if (goldRemaining == 0) {
            GameOver (false);
        }
    }

    /// <summary>
    /// Shows each story line of the current stage for STORY_DELAY seconds, then clears the text but
    /// leaves the label active.
    /// </summary>
    private IEnumerator DisplayStory() {
        
        centerText.gameObject.SetActive (true);

        foreach (string line in currentStage.story) {
            centerText.text = line;
            yield return new WaitForSeconds (Constants.STORY_DELAY);
        }

        centerText.text = String.Empty;
    }

    /// <summary>
    /// Shows the lines in order, each for delay seconds, fading out between lines. If
    /// leaveLastActive is true, the last line stays visible. The element is activated before the
    /// label check, so it stays active even when the coroutine ends early for lack of a UILabel.
    /// </summary>
    private IEnumerator DisplayAnimatedStory(AnimatedGuiElement element, string[] story, 
        float delay, bool leaveLastActive) {

        element.gameObject.SetActive (true);

        UILabel storyLabel = element.gameObject.GetComponent<UILabel>();
        if (storyLabel == null) {
            yield break;
        }
        storyLabel.text = String.Empty;
        for (int i = 0; i < story.Length; i++) {

            storyLabel.text = story [i];
            element.Show();
            yield return new WaitForSeconds(delay);

            if (i == story.Length - 1 && leaveLastActive) {
                yield break;
            }

            element.Hide ();
            yield return new WaitForSeconds (Constants.GUI_FADE_DELAY);
            
        }
    }

    /// <summary>
    /// Adds the points and redraws the label. Bigger gains also tween the label and, from a higher
    /// threshold, play its particle burst.
    /// </summary>
    private void UpdateScoreGui(int points) {
        score += points;
        scoreText.text = (score + "pts.");

        if (points >= Constants.MIN_POINTS_TO_CAUSE_TWEEN && scoreTween != null) {
            scoreTween.startTween ();
        }

        if (points >= Constants.MIN_POINTS_TO_CAUSE_BURST) {
            scoreText.particleSystem.Play ();
        }
    }

    /// <summary>
    /// A screenTime of 0 or less leaves the text showing with no timeout. A positive value hides it
    /// after that many seconds, using the fade when the element has an AnimatedGuiElement and
    /// deactivating it otherwise.
    /// </summary>
    private IEnumerator UpdateGuiText(UILabel element, string text, float screenTime = 0) {
        element.gameObject.SetActive (true);

        element.text = text;

        AnimatedGuiElement animatedElement = element.gameObject.GetComponent<AnimatedGuiElement>();
        if (animatedElement != null) {
            animatedElement.Show ();
        }

        if (screenTime > 0.0f) {
            yield return new WaitForSeconds (screenTime);

            if (animatedElement != null) {
                animatedElement.Hide ();
            } else {
                element.gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Formats totalTime as m:ss with the seconds zero-padded. For example, 125 becomes "2:05" and
    /// 600 becomes "10:00".
    /// </summary>
    private string GetPlayTimeAsString() {
        int minutes = totalTime / 60;
        int seconds = (totalTime % 60);

        string time;
        if( seconds < 10 ) {
            time =  minutes + ":0" + seconds;
        } else {
            time =  minutes + ":" + seconds;
        }

        return time;
    }

    public void HideSummaryPanel () {
        foreach (GameObject go in stageSummaryGUI) {
            go.SetActive (false);
        }
    }

    /// <summary>
    /// Fills the summary labels by GameObject name. The score turns the highlight color when it
    /// beats the stored high score. The rooms label shows currentLevel, highlighted when it beats
    /// the best room. The high-score badge's children are hidden unless a new high score was set.
    /// this.highScore is compared here, not PlayerPrefs, so calling UpdateSavedData first does not
    /// change the result.
    /// </summary>
    private void DisplaySummaryPanel (string header) {
        // bring up summary panel
        foreach (GameObject go in stageSummaryGUI) {
            if (go.name.Equals ("Summary_Label_Header")) {
                go.GetComponent<UILabel>().text = header;
            } else if (go.name.Equals ("Summary_Label_Gold")) {

                UILabel scoreLabel = go.GetComponent<UILabel>();
                if (this.score > this.highScore) {
                    scoreLabel.color = Constants.SUMMARY_HIGH_SCORE_COLOR;
                }

                scoreLabel.text = this.score.ToString();
            } else if (go.name.Equals ("Summary_Label_Rooms")) {

                int completed = LevelDefinitions.currentLevel;
                UILabel roomLabel = go.GetComponent<UILabel>();

                if (completed > this.highStage) {
                    roomLabel.color = Constants.SUMMARY_HIGH_SCORE_COLOR;
                }

                roomLabel.text = completed.ToString ();
            } else if (go.name.Equals ("Summary_Label_Gold_HS")) {

                if (this.score > this.highScore) {
                    // no hightlighting
                } else {
                    foreach (Transform t in go.transform) {
                        t.gameObject.SetActive(false);
                    }
                }
            }
        }

        GuiManager.Instance.ShowMenu (this.summaryBG);
        LevelDefinitions.SUMMARY_PANEL_ACTIVE = true;
    }

    /// <summary>
    /// Reloads the current level's file and recounts the ninjas to kill. It also clears the
    /// per-type live counts, takes fresh strategy copies, refills the gold and turns on the active
    /// room's doors. GameStart calls it for every level, including after NextLevel raises
    /// currentLevel.
    /// </summary>
    private void LevelStart() {
        string level = LevelDefinitions.currentLevel.ToString();
        level = "Levels/level-" + level.PadLeft( 3, '0' );
        this.rawLevelAsset = Resources.Load (level) as TextAsset;

        this.level = LevelDefinition.Deserialize (rawLevelAsset.text);
        this.ninjasRemaining = LevelDefinition.getNinjasToKill (this.level);
        this.totalNinjasRemaining = 0;

        foreach( KeyValuePair<string, int> ninjaRemain in this.ninjasRemaining ) {
            this.totalNinjasRemaining += ninjaRemain.Value;
        }
        this.ninjaRemText.text = this.totalNinjasRemaining + " Ninjas Remain";
 
        this.ninjasActiveByType.Clear ();
        this.activeStrategies = LevelDefinition.findActiveStrategies(this.level);

        goldRemaining = Constants.STARTING_GOLD;

        this.activeRoom.EnableRoom();
    }

    private void PreWarmNextRoom (RoomDef r) {
        r.PreWarm ();
    }

    /// <summary>
    /// Turns gameActive on first so StandardSpawn's loop condition holds. Level state is reset
    /// before the StartWait delay. levelStartTime is taken after the delay, so a level's recorded
    /// time does not include StartWait.
    /// </summary>
    private IEnumerator GameStart(Delayed toRun) {

        gameActive = true;
        GA.API.Design.NewEvent ("Level:" + LevelDefinitions.currentLevel);
        Debug.Log("CER: Level: " + LevelDefinitions.currentLevel);
        LevelStart();

        yield return new WaitForSeconds(level.StartWait);
        
        StartCoroutine (toRun());

        this.levelStartTime = Time.time;

        if (!LevelDefinitions.firstPlay) {
            string roomText = "Room " + LevelDefinitions.currentLevel;
            StartCoroutine (UpdateGuiText (centerText, roomText, Constants.GUI_ROOM_LABEL_DELAY));
        } else {
            // Clearing firstPlay here ends the first-play HUD and story branch. That branch shows
            // no room label.
            LevelDefinitions.firstPlay = false;
        }
    }

    private IEnumerator StartDelayed(IEnumerator toRun, float delay) {
        yield return new WaitForSeconds (delay);
        StartCoroutine (toRun);
    }

    /// <summary>
    /// Ends a level. The gameActive guard means only the first call has effect, whether it comes
    /// from KillNinja or removeGold. The time is rounded up, so 42.3s counts as 43. Completion
    /// either goes on to the next room or shows the final summary, and a loss shows the play-again
    /// banner.
    /// </summary>
    public void GameOver(bool completed = false)
    {
        // this prevents endent game behavior
        if (!gameActive) {
            return;
        }

        gameActive = false;

        stageCompleteTime = Mathf.CeilToInt(Time.time - levelStartTime);
        totalTime += stageCompleteTime;

        LevelEnd le = this.GetComponent<LevelEnd>();
        le.enabled = true;

        this.player.SetMoving( true );

        if (completed) {
            gameOverText.text = "Level Complete!";
            int goldBonus = 0;
            // Every object still tagged Gold adds scoreGoldIncrement and one to currentGold. For
            // example, 3 piles at 50 points each add 150.
            GameObject[] golds = GameObject.FindGameObjectsWithTag ("Gold");
            foreach (GameObject goldGo in golds) {
                goldGo.GetComponent<Gold>().setLevelComplete( true );
                goldBonus += this.scoreGoldIncrement;
                this.currentGold++;
            }

            if (this.audioGoldSuck != null) {
                this.audioGoldSuck.PlayDelayed (Constants.AUDIO_GOLD_SUCK_DELAY);
            }

            this.UpdateScoreGui (goldBonus);

            // This is the last level when the next number would exceed the stage's level count.
            // For example, with 5 levels, finishing level 5 gives 6 > 5.
            if (LevelDefinitions.currentLevel + 1 > currentStage.numberOfLevels) {
                gameOverText.text = "YOU BEAT DEMO!";
                this.PostAcheivement("ACHIEVEMENT_ID_PLACEHOLDER");
                string header = "YOU BEAT DEMO!";
                this.DisplaySummaryPanel (header);
                this.UpdateSavedData ();
            } else {
                // Pre-warms the other room and opens the exits here. The room swap itself happens
                // later in NextLevel.
                this.PreWarmNextRoom(this.nextRoom);
                this.activeRoom.Exit();
                le.SuccessEndLevel();
            }
        } else {
            PlayGameOverSound ();
            gameOverText.text = String.Empty;
            if (goldRemaining == 0) {
                this.extraText.gameObject.SetActive (true);
                this.extraText.text = "Don't let the Ninjas steal the gold!";
            }
            
            // The banner starts at END_LEVEL_BANNER_STARTX and is given END_LEVEL_BANNER_ENDX as
            // its end, at a depth offset from the player. Update opens the summary once the banner
            // reports that it is complete.
            bannerPlayAgain = (BannerSprite)Instantiate (bannerSprite, 
                                                         new Vector3 (Constants.END_LEVEL_BANNER_STARTX, Constants.END_LEVEL_BANNER_Y, player.gameObject.transform.position.z + Constants.SPRITE_GUI_OFFSET_Z),
                                                         Quaternion.identity);
            bannerPlayAgain.endPos = new Vector3 (Constants.END_LEVEL_BANNER_ENDX, Constants.END_LEVEL_BANNER_Y, player.gameObject.transform.position.z + Constants.SPRITE_GUI_OFFSET_Z);
            this.UpdateSavedData ();
        }
    }



    /// <summary>
    /// Reports the score only when a user is signed in. A failure is logged and nothing is retried.
    /// </summary>
    private void PostScore () {

        if (Social.localUser.authenticated) {
            Social.ReportScore (score, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
                    if (!success) {
                        Debug.LogError("Error Posting Score");
                    }
                    return;
                });
        }

    }

    private void PostAcheivement(String id) {
        bool doAcheivement = false; // achivements not done

        if (!Social.localUser.authenticated && doAcheivement) {

            Social.ReportProgress (id, 100.0f, (bool success) => {
                if (!success) {
                    Debug.LogError ("Error posting acheivement" + id);
                }
                return;
            });
        }
    }

    private void UpdateSavedData () {
        // update the PlayerPrefs with any new bests
        if (this.score > this.highScore) {
            // Bests are only written when beaten, so a worse run leaves the stored records as they
            // are.
            PlayerPrefs.SetInt ("playprefScore", score);
        }

        if (LevelDefinitions.currentLevel > this.highStage) {
            PlayerPrefs.SetInt ("playprefRoom", LevelDefinitions.currentLevel);
        }

        // totalGold is the total loaded at Awake; currentGold is this run's gold.
        PlayerPrefs.SetInt ("playprefGold", this.totalGold + currentGold);
        PlayerPrefs.Save ();

        this.PostScore ();
    }

    /// <summary>
    /// Swaps the rooms and moves everything forward one room. For example, with rooms at z=0 and
    /// z=D, the new active room is the one at D and the old room moves from 0 to 2D. Then the
    /// player and paths move up by D, the level number goes up and GameStart runs.
    /// </summary>
    public void NextLevel() {
        this.player.SetMoving( false );

        RoomDef swap = activeRoom;
        activeRoom = nextRoom;
        swap.Reset ();
        swap.Translate (roomOffset * 2.0f);
        nextRoom = swap;

        // move the player forward
        Vector3 playerPos = this.player.transform.position + roomOffset;
        this.player.gameObject.transform.position = playerPos;

        Vector3 pathTrans = this.paths.transform.position + roomOffset;
        this.paths.transform.position = pathTrans;

        LevelDefinitions.currentLevel++;
        StartCoroutine(GameStart(StandardSpawn));
    }

    /// <summary>
    /// Shape of a level JSON file. The Hashtable properties hold nested objects as JObject, which
    /// the static helpers convert when they need them.
    /// </summary>
    private class LevelDefinition {
        public int SeqNumber { get; set;}
        public string Name { get; set; }
        public Hashtable NinjasToKill { get; set; }
        public int StartWait { get; set;}
        public int SpawnWait { get; set; }
        public float TimeLimit { get; set; }
        public Hashtable ActiveNinjas { get; set; }
        public Hashtable ActiveStrategies {get; set;}

        public static Dictionary<string, int> getNinjasToKill (LevelDefinition level) {
            Dictionary<string,int> rtNinjasToKill = new Dictionary<string, int> ();

            foreach( DictionaryEntry ninjaToKill in level.NinjasToKill ) {
                string ninjaType = (string)ninjaToKill.Key;
                if ( LevelController.availableNinjas.ContainsKey(ninjaType)) {
                    // Json.NET stores whole numbers inside a Hashtable as boxed long, so the value
                    // is unboxed as long before narrowing to int.
                    int ninjaCount = (int) (long) ninjaToKill.Value;
                    rtNinjasToKill.Add (ninjaType, ninjaCount);

                } else {
                    Debug.LogError ("Error level: " + level.Name + " contains invalid ninja type to kill (" + ninjaType + ")");
                }
            }

            return rtNinjasToKill;
        }

        public static List<KeyValuePair<Strategy,double>> findActiveStrategies (LevelDefinition level) {
            Dictionary< string, Strategy> availableStrats = LevelController.availableStrategies;

            List<KeyValuePair<Strategy,double>> activeStrategies = new List<KeyValuePair<Strategy, double>>();
            foreach (DictionaryEntry entry in level.ActiveStrategies) {
                // Json.NET reads a JSON number with a decimal point as double and one without as
                // long, so "odds" must be written with a decimal point, for example 1.0 rather
                // than 1, or the unboxing throws.
                Hashtable strategy = ((JObject) entry.Value).ToObject<Hashtable> ();
                string strategyName = (string) entry.Key;

                if (availableStrats.ContainsKey (strategyName)) {
                    activeStrategies.Add 
                        (new KeyValuePair<Strategy,double>(
                            new Strategy( availableStrats[strategyName]),
                            (double) strategy["odds"]));
                } else {
                    Debug.LogError ("Error extracting active strategy for level: " + level.Name + " strategy: " + strategyName
                        + " does not exist in available strategies.");
                }
            }

            return activeStrategies;
        }

        /// <summary>
        /// Builds a per-type list of path odds from ActiveNinjas, skipping types that have no
        /// activePaths. Path names are not checked first, so an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public static List<KeyValuePair<string,List<KeyValuePair<Transform,double>>>> findActiveNinjas (LevelDefinition level) {
            Dictionary< string, GameObject> availableNinjas = LevelController.availableNinjas;
            Dictionary< string, Transform> availablePaths = LevelController.availablePaths;

            List<KeyValuePair<string,List<KeyValuePair<Transform,double>>>> activeNinjas =
                new List<KeyValuePair<string, List<KeyValuePair<Transform, double>>>>();
            
            foreach( DictionaryEntry entry in level.ActiveNinjas ) {
                string ninjaType = (string) entry.Key;
                Hashtable ninja = ((JObject) entry.Value).ToObject<Hashtable>();
                if (ninja.ContainsKey("activePaths")) {
                    Hashtable activePaths = ((JObject) ninja["activePaths"]).ToObject<Hashtable>();
                    List<KeyValuePair<Transform,double>> tmp = new List<KeyValuePair<Transform, double>>();
                    foreach( DictionaryEntry path in activePaths ) {
                        Hashtable p = ((JObject) path.Value).ToObject<Hashtable>();
                        tmp.Add (new KeyValuePair<Transform, double>
                                 ( availablePaths[(string)path.Key], (double) p["odds"]));
                    }
                    activeNinjas.Add ( new KeyValuePair<string,List<KeyValuePair<Transform,double>>>(ninjaType, tmp));
                }
            }

            return activeNinjas;
        }

        public static LevelDefinition Deserialize (string rawData) {
            return JsonConvert.DeserializeObject<LevelDefinition>(rawData);
        }
    }

    /// <summary>
    /// Root of the strategies JSON. It holds a "strategies" object keyed by strategy name.
    /// </summary>
    private class StrategyMap {
        public Hashtable strategies { get; set; }

        public List<KeyValuePair<Strategy,double>> findActiveStrategies (LevelDefinition level) {
            return null;
        }

        /// <summary>
        /// For each strategy, goes through its ninja types and then each type's paths, making one
        /// StrategyAction per valid pair. Unknown types or paths are logged and skipped. A strategy
        /// left with no valid actions is left out of the result.
        /// </summary>
        public Dictionary<string, Strategy> populateStrategies () {
            Dictionary< string, GameObject> availableNinjas = LevelController.availableNinjas;
            Dictionary< string, Transform> availablePaths = LevelController.availablePaths;

            Dictionary<string, Strategy> strategyMap = new Dictionary<string, Strategy>();
            foreach( DictionaryEntry entry in this.strategies ){
                string strategyName = (string)entry.Key;
                Hashtable strategy = ((JObject) entry.Value).ToObject<Hashtable>();

                if ( strategy.ContainsKey("activeNinjas")) {
                    Hashtable activeNinjas = ((JObject) strategy["activeNinjas"]).ToObject<Hashtable>();
                    List<StrategyAction> stratActions = new List<StrategyAction>();
                    foreach( DictionaryEntry activeNinja in activeNinjas ) {
                        string ninjaType = (string) activeNinja.Key;
                        if (!availableNinjas.ContainsKey(ninjaType)) {
                            Debug.LogError ("Error populating strategy: " + strategyName 
                                + " ninjaType: " + ninjaType + " not found!");
                        } else {
                        
                            Hashtable ninja = ((JObject) activeNinja.Value).ToObject<Hashtable>();
                            if (ninja.ContainsKey("activePaths")) {
                                Hashtable paths = ((JObject) ninja["activePaths"]).ToObject<Hashtable>();
                                foreach( DictionaryEntry path in paths ) {
                                    string pathname = (string) path.Key;
                                    if ( availablePaths.ContainsKey (pathname) ) {
                                        Hashtable thisPath = ((JObject) path.Value).ToObject<Hashtable>();
                                        long thisDelay = 0;
                                        if (thisPath.ContainsKey ("delay")) {
                                            // The delay must be a whole JSON number, because it is
                                            // unboxed as long. StrategyAction.Run waits that many
                                            // seconds.
                                            thisDelay = (long) thisPath["delay"];
                                        }
                                        stratActions.Add( new StrategyAction( availableNinjas[ninjaType], ninjaType,
                                                availablePaths[pathname], thisDelay));
                                        Debug.Log ("adding strategy: " + ninjaType + " path: " + pathname + " delay : " + thisDelay);
                                    } else {
                                        Debug.LogError ("Error with strategy: " + strategyName 
                                            + ", path: " + pathname + " not found in path choices." );
                                    }
                                }
                            }
                        }
                    }

                    if (stratActions.Count > 0) {
                        strategyMap.Add ( strategyName, new Strategy (stratActions, strategyName));
                    }

                } else {
                    Debug.LogError ("Error parsing strategies, active ninja list was not found for strategy: " + strategyName);
                }

            }

            return strategyMap;
        }

        public static StrategyMap Deserialize (string rawData) {
            return JsonConvert.DeserializeObject<StrategyMap>(rawData);
        }

    }

    /// <summary>
    /// A named group of spawn actions that run together when the strategy is picked.
    /// </summary>
    private class Strategy {

        /// <summary>
        /// Copy constructor. The action list is rebuilt from clones so Run can prune it without
        /// changing the source. Each clone shares the same prefab and path references.
        /// </summary>
        public Strategy(Strategy s) {
            actions = new List<StrategyAction> ();
            foreach (StrategyAction strat in s.actions) {
                actions.Add( (StrategyAction) strat.Clone ());
            }
            name = s.name;
            available = s.available;
        }

        public Strategy (List<StrategyAction> actions, string name){
            this.actions = actions;
            this.name = name;
            available = true;
        }

        public List<StrategyAction> actions { get; set; }

        public string name { get; set; }

        public bool available { get; set; }

        /// <summary>
        /// Returns true if any action's ninja type still has kills remaining this level.
        /// </summary>
        public bool checkAvailable (LevelController lc) {
            int i = 0;
            int len = actions.Count;

            while (i < len) {
                StrategyAction sa = actions.ElementAt (i);
                if (sa.isAvailable (lc)) {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Starts the spawn coroutine of each action that is still valid and keeps only those
        /// actions. Actions whose type has no kills left are dropped for good. When none remain,
        /// available is set to false.
        /// </summary>
        public void Run(LevelController lc) {
            Debug.Log ("running strategy: " + this.name);
            List<StrategyAction> strategiesLeft = new List<StrategyAction>();
            for (int i = 0, len = actions.Count; i < len; i++) {
                StrategyAction sa = actions.ElementAt(i);
                if (sa.isAvailable (lc)) {
                    lc.StartCoroutine (sa.Run (lc));
                    strategiesLeft.Add ( sa);
                }else {
                    Debug.Log ("action : " + sa.ninjaType + " no longer valid");
                }
            } 
            actions = strategiesLeft;
            if ( actions.Count == 0 ) {
                Debug.Log ("strategy: " + this.name + " no longer applicable");
                available = false;
            }
        }

        public override string ToString() {
            string s = "Strategy: " + name;
            foreach( StrategyAction sa in actions ) {
                s += "\n" + sa.ToString();
            }
            return s;
        }
    }

    private class StrategyAction : ICloneable {

        public StrategyAction( GameObject ninja, string ninjaType, Transform path, long timeDelay) {
            this.ninja = ninja;
            this.ninjaType = ninjaType;
            this.path = path;
            this.timeDelay = timeDelay;
        }

        public GameObject ninja { get; set; }

        public string ninjaType { get; set; }

        public Transform path { get; set; }

        public long timeDelay { get; set; }

        public object Clone () {
            return new StrategyAction (this.ninja, this.ninjaType, this.path, this.timeDelay);
        }

        public override string ToString () {
            return "Strategy Action: (ninja: " + this.ninjaType + "), (path: " + this.path.name + "), (delay: " + this.timeDelay; 
        }

        /// <summary>
        /// ninjaType must be a key in the controller's ninjasRemaining, which means it must be
        /// listed in the level's NinjasToKill, or the indexer throws.
        /// </summary>
        public bool isAvailable(LevelController lc) {
            if (lc.ninjasRemaining[ninjaType] == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits timeDelay seconds, then spawns only if fewer ninjas of this type are alive than
        /// still need killing. For example, with 2 remaining and 2 alive, the spawn is skipped.
        /// Both live counters are raised before the ninja is created. The ninja starts at the
        /// path's first child and follows that path root.
        /// </summary>
        public IEnumerator Run(LevelController lc) {
            yield return new WaitForSeconds (timeDelay);

            // simple ninja for now
            int numNinjasActive = 0;
            // Adds the per-type key the first time this type spawns after LevelStart cleared the
            // map.
            if ( !lc.ninjasActiveByType.ContainsKey(ninjaType)) {
                lc.ninjasActiveByType.Add (ninjaType, numNinjasActive);
            } else {
                numNinjasActive = lc.ninjasActiveByType [ninjaType];
            }

            if (numNinjasActive < lc.ninjasRemaining[ninjaType]) {
                lc.ninjasActiveByType [ninjaType]++;
                lc.NinjasActive++;

                Vector3 startPos = path.GetChild (0).position;
                
                GameObject ninjaGo = (GameObject) Instantiate(ninja,
                                                              startPos, 
                                                              ninja.transform.rotation);
                ninjaGo.GetComponent<SimplePathfinder>().waypointRoot = path;
                Debug.Log ("Running strategy action: " + this + " time: " + Time.time);
                Debug.Log ("Creating ninja: " + ninja + " on path: " + path.name);
            } else {
                Debug.Log ("too many ninjas on screen : " + ninjaType);
            }
        }
    }

}

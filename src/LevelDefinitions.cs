/// <summary>
/// Holds game-wide static state: first play, tip id, current level, starting score and the pause,
/// menu and summary-panel flags. It also holds the stage table. Each Stage bundles a name, story
/// lines, a level count and the level the next stage starts at; the Dojo stage has 24 levels with
/// the next stage at 30, and it is the single entry in STAGES. Static field initializers run in
/// textual order, so dojoName and dojoStory are set before STAGE_DOJO and STAGES read them.
/// </summary>
public class LevelDefinitions {

	public static bool firstPlay = true;

	public static int tipId = 0;

	public const int STARTING_LEVEL = 1;

	public static bool SOCIAL_INITIALIZED = false;

	public static int currentLevel = STARTING_LEVEL;

	public static int startingScore = 0;

	public static bool PAUSED = false;
	public static bool MENU_ACTIVE = false;
	public static bool SUMMARY_PANEL_ACTIVE = false;

	public class Stage {
		public string name { get; set; }
		public string[] story { get; set; }
		public int numberOfLevels { get; set; }
		public int nextStageLevel { get; set; }

		public Stage(string name, int numberOfLevels, int nextStageLevel, string[] story) 
		{
			this.name = name;
			this.story = story;
			this.numberOfLevels = numberOfLevels;
			this.nextStageLevel = nextStageLevel;
		}
	}

	// ALL STAGES DEFINED BELOW HERE

	// DOJO STAGE DEFINED BELOW HERE
	
	private static string dojoName = "Dojo";
	private static string[] dojoStory = new string[] { "Evil Ninjas are stealing your gold!", "Tap to Shoot!", "Tap Quickly to Burst Fire!" };

	public static Stage STAGE_DOJO = new Stage(dojoName, 24, 30, dojoStory);

	// ADD NEW STAGES HERE
	
	public static Stage[] STAGES = new Stage[] { STAGE_DOJO };
}

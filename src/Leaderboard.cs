using UnityEngine;

public class Leaderboard : MonoBehaviour {

	private LevelController levelController;

	private long gameCenterScore;

	//GameCenter post variables
	private static System.Action<bool> nm;

	// Use this for initialization
	void Start () {
		GameObject levelControllerGO = GameObject.Find("LevelController");
		if(levelControllerGO != null) {
			levelController = levelControllerGO.GetComponent<LevelController>();	
		}
	}


	/// <summary>
	/// Signs in through Social first when needed; CheckScore runs only after a successful login.
	/// </summary>
	void OnClick () {

		//see if game center is logged in

		if(!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool success) => {
				if(success) {
					GA.API.Design.NewEvent("game.login");
					Debug.Log("CER: game.login");
					CheckScore();
				} else {
					GA.API.Design.NewEvent("error.login");
					Debug.LogError("Failed to login to Game Center");
				}
			});
		} else {
			CheckScore();
		}
	}

	/// <summary>
	/// Syncs the high score both ways: a higher local score is posted, a higher leaderboard score
	/// overwrites the local one. Example: local 500, leaderboard 300 posts 500; local 300,
	/// leaderboard 500 stores 500.
	/// </summary>
	private void CheckScore() {
		if(levelController != null) {
			//check the leaderboard if it exists
			Social.LoadScores("LEADERBOARD_ID_PLACEHOLDER", (scores) => {

				//loop through scores to find the local user's score
				if(scores.Length > 0) {
					foreach(var player in scores) {
						if(player.userID.Equals(Social.localUser.id)) {
							gameCenterScore = player.value;
							int savedHighScore = PlayerPrefs.GetInt("playprefScore", 0);

							if(savedHighScore > gameCenterScore) {
								PostScoreUpdate(savedHighScore);
								
							} else if(gameCenterScore > savedHighScore) {
								//if so set the levelController.highScore text to that number
								levelController.SetHighScoreText((int) gameCenterScore);
								// The cast to int assumes the leaderboard value fits in an int.
								PlayerPrefs.SetInt("playprefScore", (int) gameCenterScore);
								PlayerPrefs.Save();
							
								Social.ShowLeaderboardUI();
							} else {
								//scores are equal, skip post
								Social.ShowLeaderboardUI();
							}
							//done looping
							return;
						}
					} 

					//user is logged in, but has no score yet, so a positive local score is posted
					int localHighScore = PlayerPrefs.GetInt("playprefScore", 0);
					if(localHighScore > 0) {
						PostScoreUpdate(localHighScore);
					} else {
						Social.ShowLeaderboardUI();
					}
				} else {
					// No entries came back, so any positive local score is posted; a score of 0 is
					// never posted.
					int savedHighScore = PlayerPrefs.GetInt("playprefScore", 0);
					if(savedHighScore > 0) {
						PostScoreUpdate(savedHighScore);
					} else {
						Social.ShowLeaderboardUI();
					}
				}
			});
		}
	}

	/// <summary>
	/// The leaderboard UI opens whether or not the report succeeded.
	/// </summary>
	private void PostScoreUpdate(int highScore) {
		Social.ReportScore(highScore, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
			if(!success) {
				Debug.LogError("Error Posting Score");
			}
			Social.ShowLeaderboardUI();
		});
	}
}

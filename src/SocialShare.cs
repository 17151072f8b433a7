/*
 * Posts a story about the player's progress to a chosen social network through Soomla Profile,
 * logging in first if needed. When a login is required, the static updatePending flag is set, and
 * the static onLoginFinished handler posts once login finishes, using the provider the login
 * reports. PostUpdate reads score and kill count from the LevelController when it exists and
 * otherwise posts zeros.
 */
using UnityEngine;
using Soomla.Profile;

public class SocialShare : MonoBehaviour {
	public enum PROVIDER {FACEBOOK, GOOGLEPLUS, TWITTER};

	public PROVIDER provider;

	private Provider soomlaProvider;
	private static bool updatePending = false;

	void Start () {
		// Every instance subscribes the same static handler, so it is added once per share button
		// in the scene.
		ProfileEvents.OnLoginFinished += onLoginFinished;
		soomlaProvider = GetSoomlaProvider();
	}

	void OnClick() {
		if(!SoomlaProfile.IsLoggedIn (soomlaProvider)) {
			Debug.Log("Soomla is not logged in for provider: " + soomlaProvider);
			SoomlaProfile.Login(soomlaProvider);		
			updatePending = true;
		} else {
			PostUpdate(soomlaProvider);
		}
	}

	/// <summary>
	/// Any value other than FACEBOOK or GOOGLEPLUS maps to Twitter.
	/// </summary>
	private Provider GetSoomlaProvider() {
		if(provider == PROVIDER.FACEBOOK) {
			return Provider.FACEBOOK;
		} else if(provider == PROVIDER.GOOGLEPLUS) {
			return Provider.GOOGLE;
		} else {
			return Provider.TWITTER;
		}
	}

	public static void onLoginFinished(UserProfile profile, string payload) {
		if(updatePending) {
			PostUpdate(profile.Provider);
			updatePending = false;
		}
	}

	private static void PostUpdate(Provider provider) {
		//get info from levelController
		LevelController levelController = null;
		GameObject levelControllerGO = GameObject.Find("LevelController");
		if(levelControllerGO != null) {
			levelController = levelControllerGO.GetComponent<LevelController>();
		}

		int score = 0;
		int ninjasKilled = 0;
		// currentLevel is the level in progress, so one less counts the rooms cleared.
		int roomNum = LevelDefinitions.currentLevel - 1;
		if(levelController != null) {
			score = levelController.score;
			ninjasKilled = levelController.totalNinjasKilled;
		}
		string roomText = "";
		string roomPlurality = "";
		string ninjaText = "";

		// Example: roomNum 3 and 12 kills give "I Just cleared 3 rooms and stopped 12 ninjas from
		// raiding my dojo. Gold: " plus the score; roomNum 0 and 0 kills give only the gold text.
		if(roomNum > 0) {
			if(roomNum > 1) {
				roomPlurality = "s";
			}
			roomText = "I Just cleared " + roomNum + " room" + roomPlurality + " ";	
			if(ninjasKilled > 0) {
				ninjaText = "and stopped " + ninjasKilled + " ninjas from raiding my dojo. ";
			}
		} else if (ninjasKilled > 0) {
			ninjaText = "I just stopped " + ninjasKilled + " ninjas from raiding my dojo. ";
		}

		string goldText = "Gold: " + score;

		string story = roomText + ninjaText + goldText;
		
		SoomlaProfile.UpdateStory(provider, 
		                          story,
		                          "Ninja Gold Rush Dojo Defended",
		                          "",
		                          "",
		                          "http://studio.example/ninjagoldrush",
		                          "http://studio.example/wp-content/uploads/2014/10/NGR_Icon_256px.png");
	}
}

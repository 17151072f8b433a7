// Stand-in for the Google Play Games plug-in: Activate makes the local Social stand-in the active
// platform, so that its players can sign in.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Activate() {
			Social.platformActive = true;
			return new PlayGamesPlatform();
		}
	}
}

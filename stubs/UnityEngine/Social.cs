// Stand-in for Unity's Social API: a local leaderboard service in place of the platform's. A player
// signs in once a platform was activated; scores are kept in memory per leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// IUserProfile here has only id; Unity's also has userName, isFriend, state and image.
	/// </summary>
	public interface IUserProfile { string id { get; } }

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>
	/// IScore here carries only value and userID; Unity's also has leaderboardID, date,
	/// formattedValue, rank and ReportScore.
	/// </summary>
	public interface IScore
	{
		long value { get; }
		string userID { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string id { get { return "local-player"; } }
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) {
				// Sign-in succeeds exactly when platformActive was set and shows no platform UI,
				// whereas Unity passes Authenticate on to the active social platform.
				authenticated = platformActive;
				callback(authenticated);
			}
		}

		class Score : IScore
		{
			public long value { get; set; }
			public string userID { get; set; }
		}

		internal static bool platformActive;
		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
		static readonly List<string> achievements = new List<string>();

		public static ILocalUser localUser { get { return user; } }

		/// <summary>
		/// Unity's Social has no Reset. This one signs the user out, deactivates the platform and
		/// empties every board and achievement.
		/// </summary>
		internal static void Reset() {
			platformActive = user.authenticated = false;
			boards.Clear();
			achievements.Clear();
		}

		static Dictionary<string, long> Board(string id) {
			Dictionary<string, long> board;
			if (!boards.TryGetValue(id, out board)) boards[id] = board = new Dictionary<string, long>();
			return board;
		}

		/// <summary>Keeps the player's best score on that board.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback) {
			if (user.authenticated) {
				Dictionary<string, long> b = Board(board);
				long old;
				if (!b.TryGetValue(user.id, out old) || score > old) b[user.id] = score;
			}
			callback(user.authenticated);
		}

		public static void LoadScores(string board, Action<IScore[]> callback) {
			callback(Board(board).Select(kv => (IScore)new Score { userID = kv.Key, value = kv.Value }).ToArray());
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback) {
			if (user.authenticated) achievements.Add(achievement + " " + progress);
			callback(user.authenticated);
		}

		/// <summary>
		/// Unity opens the active platform's leaderboard view; this writes each board entry as
		/// text, in the form board: user score, into one Engine line.
		/// </summary>
		public static void ShowLeaderboardUI() {
			Engine.Write("[Leaderboard] " + string.Join(", ", boards.SelectMany(b => b.Value.Select(s => b.Key + ": " + s.Key + " " + s.Value))));
		}
	}
}

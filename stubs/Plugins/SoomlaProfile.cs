// Stand-in for the Soomla Profile plug-in, a sign-in service that is not rebuilt: Login signs the
// provider in on the next frame and raises OnLoginFinished; UpdateStory prints the posted story.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK, GOOGLE, TWITTER }

	public class UserProfile
	{
		public Provider Provider { get; private set; }
		public UserProfile(Provider provider) { Provider = provider; }
	}

	public static class ProfileEvents
	{
		public static Action<UserProfile, string> OnLoginFinished;
	}

	public static class SoomlaProfile
	{
		static bool initialized;
		static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

		internal static void Reset() { loggedIn.Clear(); }

		public static void Initialize() { initialized = true; }

		public static bool IsLoggedIn(Provider provider) { return loggedIn.Contains(provider); }

		public static void Login(Provider provider) {
			if (!initialized) {
				Debug.LogError("SoomlaProfile is not initialized");
				return;
			}
			PluginHost.NextFrame(() => {
				loggedIn.Add(provider);
				if (ProfileEvents.OnLoginFinished != null) ProfileEvents.OnLoginFinished(new UserProfile(provider), "");
			});
		}

		public static void UpdateStory(Provider provider, string message, string name, string caption,
			string description, string link, string pictureUrl) {
			Debug.Log("[" + provider + "] story posted: " + message);
		}
	}
}

// Stand-in for Google Play Games, a sign-in service (not its code): once activated it is Social's
// platform, signs in a local player and keeps each achievement reported.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		public List<string> achievements = new List<string>();
		public string id { get; private set; } = string.Empty;
		public ILocalUser localUser { get { return this; } }

		public static PlayGamesPlatform Activate () {
			PlayGamesPlatform platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public void Authenticate (Action<bool> callback) {
			id = "local-player";
			callback(true);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			achievements.Add(achievementID);
			Debug.Log("Achievement reported: " + achievementID + " " + progress);
			callback(true);
		}
	}
}

// Stand-in for Unity's Social API and Google Play's sign-in behind it: a local player that signs in at once;
// achievements reported are kept in memory. Also the Google Play Games platform (GooglePlayGames.PlayGamesPlatform),
// whose SignOut signs that local player out.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
	namespace Impl
	{
		public class LocalUser : ILocalUser
		{
			internal bool signedIn;
			public bool authenticated { get { return signedIn; } }
			public void Authenticate(Action<bool> callback) { signedIn = true; if (callback != null) callback(true); }
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;
	public static class Social
	{
		static readonly SocialPlatforms.Impl.LocalUser user = new SocialPlatforms.Impl.LocalUser();
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			bool ok = user.signedIn;
			if (ok) achievements[id] = progress;
			if (callback != null) callback(ok);
		}
		/// <summary>
		/// This does nothing here, while Unity shows the platform's achievements screen.
		/// </summary>
		public static void ShowAchievementsUI() { }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public void SignOut() { ((UnityEngine.SocialPlatforms.Impl.LocalUser)UnityEngine.Social.localUser).signedIn = false; }
	}
}

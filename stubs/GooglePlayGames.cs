// Stand-in for Google Play Games (sign-in and leaderboards) and for Unity's Social API that it backs,
// not a rebuild: nobody is ever signed in, a score report answers false, and showing a
// leaderboard prints which one would be shown.
using System;

namespace GooglePlayGames.BasicApi {

	public class PlayGamesClientConfiguration {

		public class Builder {
			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration ();
			}
		}
	}
}

namespace GooglePlayGames {

	public class PlayGamesPlatform {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance = new PlayGamesPlatform ();

		public static void InitializeInstance (BasicApi.PlayGamesClientConfiguration configuration) {
		}

		public static PlayGamesPlatform Activate () {
			return Instance;
		}

		public void ShowLeaderboardUI (string leaderboardId) {
			Console.WriteLine ("Leaderboard " + leaderboardId + " shown (stand-in: not signed in).");
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public class LocalUser {
		public void Authenticate (Action<bool> callback) {
			Console.WriteLine ("Sign-in (stand-in): not signed in.");
			callback (false);
		}
	}
}

namespace UnityEngine {

	public static class Social {
		public static SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser ();

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Console.WriteLine ("Score " + score + " for " + board + " not reported (stand-in: not signed in).");
			callback (false);
		}

		public static void ShowLeaderboardUI () {
			Console.WriteLine ("Leaderboards shown (stand-in: not signed in).");
		}
	}
}

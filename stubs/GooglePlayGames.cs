// Stand-in for the Google Play Games plugin and its service: one local player signs in, achievements keep their
// percent and steps, and each leaderboard keeps every player's best score, all in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores,
		PlayerCentered
	}

	public enum LeaderboardCollection
	{
		Public,
		Social
	}

	public enum LeaderboardTimeSpan
	{
		Daily,
		Weekly,
		AllTime
	}

	public class LeaderboardScoreData
	{
		public IScore PlayerScore { get; internal set; }
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public class Achievement : IAchievement
		{
			public string id { get; internal set; }
			public double percentCompleted { get; internal set; }
			public int steps;
			public DateTime lastReportedDate { get; internal set; }

			public bool completed
			{
				get { return percentCompleted >= 100.0; }
			}
		}

		class Score : IScore
		{
			public int rank { get; set; }
		}

		internal static PlayGamesPlatform instance;
		public static bool DebugLogEnabled;

		/// <summary>
		/// Set only by a test, to see the sign-in fail.
		/// </summary>
		public bool signInFails;
		bool authenticated;
		public readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		public readonly Dictionary<string, Dictionary<string, long>> leaderboards = new Dictionary<string, Dictionary<string, long>>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return this; }
		}

		/// <summary>
		/// Gives the OS account name once signed in, where the plugin gives the player's Play Games
		/// name.
		/// </summary>
		public string userName
		{
			get { return authenticated ? Environment.UserName : string.Empty; }
		}

		/// <summary>
		/// Sign-in ends and the callback runs before this returns, unlike the plugin, where the
		/// answer comes later; it succeeds unless signInFails is set.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = !signInFails;
			callback(authenticated);
		}

		public bool IsAuthenticated()
		{
			return authenticated;
		}

		public void SignOut()
		{
			authenticated = false;
		}

		Achievement Get(string id)
		{
			if(!achievements.ContainsKey(id))
			{
				Achievement a = new Achievement();
				a.id = id;
				achievements[id] = a;
			}
			achievements[id].lastReportedDate = DateTime.Now;
			return achievements[id];
		}

		Dictionary<string, long> Board(string id)
		{
			if(!leaderboards.ContainsKey(id))
			{
				leaderboards[id] = new Dictionary<string, long>();
			}
			return leaderboards[id];
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if(authenticated)
			{
				Achievement a = Get(achievementID);
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
			}
			callback(authenticated);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if(authenticated)
			{
				Get(achievementID).steps += steps;
			}
			callback(authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<Achievement>(achievements.Values).ToArray());
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if(authenticated)
			{
				Dictionary<string, long> scores = Board(board);
				long best;
				if(!scores.TryGetValue(userName, out best) || score > best)
				{
					scores[userName] = score;
				}
			}
			callback(authenticated);
		}

		/// <summary>
		/// Answers the player's rank among the stored scores: one more than the number of better scores.
		/// </summary>
		public void LoadScores(string board, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			// The start, row count, collection and time span are ignored here, unlike the plugin.
			Dictionary<string, long> scores = Board(board);
			long mine;
			scores.TryGetValue(userName, out mine);
			Score s = new Score();
			s.rank = 1;
			foreach(long other in scores.Values)
			{
				if(other > mine)
				{
					s.rank++;
				}
			}
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.PlayerScore = s;
			callback(data);
		}

		/// <summary>
		/// Writes the list to the log instead of opening the plugin's achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			string list = "Achievements:";
			foreach(Achievement a in achievements.Values)
			{
				list += "\n\t" + a.id + " " + a.percentCompleted + "% " + a.steps + " steps";
			}
			Debug.Log(list);
		}

		public void ShowLeaderboardUI()
		{
			string list = "Leaderboards:";
			foreach(KeyValuePair<string, Dictionary<string, long>> board in leaderboards)
			{
				foreach(KeyValuePair<string, long> score in board.Value)
				{
					list += "\n\t" + board.Key + " " + score.Key + " " + score.Value;
				}
			}
			Debug.Log(list);
		}
	}
}

/*
 * Narrower tests of the rules the job tests rest on: chain scoring bands, star and best-score
 * keeping, which levels open, neighbour lists at the grid's edges, chain validity, skill upgrade
 * limits, leaderboard and achievement posting, editor and unlock edge cases, ad failure and
 * special tiles. They use the same Play helpers but often paint tiles with Play.Paint or shift
 * turns and time on GridManager first, setting up cases a level's own layout would not give.
 * Column builds the point list for painting a column from row 1 to a given row.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Gives "x,1" through "x,rows" in order, the point form Play.Paint parses; rows below 1 give
	/// an empty array.
	/// </summary>
	static string[] Column(int x, int rows)
	{
		List<string> points = new List<string>();
		for(int y = 1; y <= rows; y++)
		{
			points.Add(x + "," + y);
		}
		return points.ToArray();
	}

	[Fact]
	public void ChainScoreBandsChangeAtThreeAndThirteen()
	{
		Play.Start();
		Play.Level(2);
		Play.Paint(TileType.Lifesaver1, Column(1, 8));
		Play.Paint(TileType.Lifesaver1, Column(2, 8));
		// Scores are running totals. The 3-tile chain gives 5, the 12-tile chain 73 - 5 = 68 and
		// the 13-tile chain 198 - 73 = 125, so one tile past 12 nearly doubles the gain.
		Assert.Contains("Score: Score: 5", Host.Do("drag 1,1 1,2 1,3"));
		// Column 1 is repainted because the refill replaced the cleared tiles; column 2 still
		// holds its first paint, since the 3-tile chain did not touch it.
		Play.Paint(TileType.Lifesaver1, Column(1, 8));
		Assert.Contains("Score: Score: 73", Host.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8 2,8 2,7 2,6 2,5"));
		Play.Paint(TileType.Lifesaver1, Column(1, 8));
		Play.Paint(TileType.Lifesaver1, Column(2, 8));
		Assert.Contains("Score: Score: 198", Host.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8 2,8 2,7 2,6 2,5 2,4"));
	}

	[Fact]
	public void LowFinishEarnsOneStarAndAWorseReplayKeepsTheBest()
	{
		Play.Start();
		Play.Level(1);
		// Taking 13 of level 1's 15 moves leaves exactly the two the finishing drags use, and the
		// time is cut too; together they hold the result to one star and a score from 100 to 1499.
		GridManager.instance.AddTurns(-13);
		GridManager.instance.AddTime(-50f);
		string screen = Play.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8", "drag 2,1 2,2 2,3 2,4");
		Assert.Contains("LevelComplete/Stars(stars1)", screen);
		Assert.Contains("<size=12>NEW</size>", screen);
		LevelId best = JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData")).levels[0];
		Assert.Equal(1, best.stars);
		Assert.InRange(best.score, 100, 1499);

		// Loading the Loading scene replays the same level. Cutting 55 instead of 50 aims below
		// the stored best, which must then be shown as Best and kept in the save.
		Play.Do("load Loading", "wait 4");
		GridManager.instance.AddTurns(-13);
		GridManager.instance.AddTime(-55f);
		screen = Play.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8", "drag 2,1 2,2 2,3 2,4");
		Assert.Contains("LevelComplete/Best: Best: " + best.score + "\n", screen);
		Assert.DoesNotContain("NEW", screen);
		Assert.Equal(best.score, JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData")).levels[0].score);
	}

	[Fact]
	public void LevelsOpenByProgressOrUnlockAndOnlyTheFirstLockedIsShown()
	{
		Play.Start();
		// levelProgress 0 opens only level 1, and the entry with id 4 opens level 4 on its own. Of
		// the locked levels only level 2, the first, shows its Unlock button; levels 3 and 5 stay
		// hidden.
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":4,\"stars\":0,\"score\":0}],\"levelProgress\":0}");
		string screen = Play.Menu();
		Assert.Contains(" Level1 ", screen);
		Assert.Contains(" Level2/Unlock ", screen);
		Assert.DoesNotContain(" Level2 ", screen);
		Assert.DoesNotContain("Level3/Number", screen);
		Assert.Contains(" Level4 ", screen);
		Assert.DoesNotContain("Level5/Number", screen);
	}

	[Fact]
	public void NeighbourListsStopAtTheGridsEdges()
	{
		Play.Start();
		Play.Level(1);
		// GetRadiusTiles gives the eight surrounding cells and GetNearTiles the four side ones,
		// both cut at the edges: a corner keeps 3 and 2, an edge cell 5 and 3.
		Assert.Equal(3, Play.Tile(1, 1).GetRadiusTiles().Count);
		Assert.Contains(Play.Tile(2, 2), Play.Tile(1, 1).GetRadiusTiles());
		Assert.Equal(2, Play.Tile(1, 1).GetNearTiles().Count);
		Assert.Equal(3, Play.Tile(8, 8).GetRadiusTiles().Count);
		Assert.Equal(5, Play.Tile(4, 1).GetRadiusTiles().Count);
		Assert.Equal(5, Play.Tile(8, 4).GetRadiusTiles().Count);
		Assert.Equal(3, Play.Tile(8, 4).GetNearTiles().Count);
		Assert.Equal(8, Play.Tile(4, 4).GetRadiusTiles().Count);
		List<TileItem> near = Play.Tile(4, 4).GetNearTiles();
		// The side list's order is fixed too: x - 1, x + 1, y - 1, then y + 1.
		Assert.Equal(new TileItem[] { Play.Tile(3, 4), Play.Tile(5, 4), Play.Tile(4, 3), Play.Tile(4, 5) }, near.ToArray());
	}

	[Fact]
	public void ShortBacktrackedAndMulticolorChains()
	{
		Play.Start();
		Play.Level(2);
		// A two-tile drag is no move: moves and the quest stay at level 2's 15 and 10.
		string screen = Host.Do("drag 1,1 1,2");
		Assert.Contains("Moves: Moves: 15", screen);
		Assert.Contains("Quest1/Count: 10", screen);
		// Stepping back from 1,3 to 1,2 and forward again leaves a three-tile chain, one move, and
		// the quest drops from 10 to 7.
		screen = Host.Do("drag 1,1 1,2 1,3 1,2 1,3");
		Assert.Contains("Moves: Moves: 14", screen);
		Assert.Contains("Quest1/Count: 7", screen);
		Play.Paint(TileType.Multicolor, "2,2");
		// With the multicolor between two plain tiles, this drag spends no move.
		Assert.Contains("Moves: Moves: 14", Host.Do("drag 2,1 2,2 2,3"));
		Play.Paint(TileType.Sunglasses1, "2,3", "2,4");
		// Once 2,3 and 2,4 are Sunglasses1, the drag through the multicolor counts as a move,
		// lowers both quests and adds 12 to the earlier 5 for a score of 17.
		screen = Host.Do("drag 2,1 2,2 2,3 2,4");
		Assert.Contains("Moves: Moves: 13", screen);
		Assert.Contains("Quest1/Count: 6", screen);
		Assert.Contains("Quest2/Count: 8", screen);
		Assert.Contains("Score: Score: 17", screen);
	}

	[Fact]
	public void SkillUpgradeNeedsDiamondsAndStarsAndStopsAtMax()
	{
		Play.Start();
		// Level 5 is the laser's top level here, so no cost is shown and Upgrade only answers with
		// a message.
		Play.Skill(SkillId.Laser_Upgradable, 5, 6f);
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":1,\"stars\":3,\"score\":1800}],\"levelProgress\":1}");
		GameInventory.instance.GiveItem("Diamond_Currency", 100);
		string screen = Play.Menu();
		Assert.Contains("Laser/MaxLevel: Max level", screen);
		Assert.DoesNotContain("Laser/Diamonds", screen);
		Assert.Contains("Message: Max level reached!", Host.Do("press Laser/Upgrade"));
		Host.Do("press OK");
		Play.Do("press Bomb/Upgrade", "press OK");
		Assert.Equal(90, GameInventory.instance.GetItemBalance("Diamond_Currency"));
		screen = Host.Do("show");
		Assert.Contains("Bomb/Level: Lv.2", screen);
		// The bomb's next upgrade asks for 6 stars, more than the 3 saved for level 1. So the
		// count shows in red and the next press is refused without spending diamonds.
		Assert.Contains("Bomb/Stars: <color=#FF4545FF>6</color>", screen);
		Assert.Contains("Message: Not enough resources...", Host.Do("press Bomb/Upgrade"));
		Host.Do("press OK");
		Assert.Equal(90, GameInventory.instance.GetItemBalance("Diamond_Currency"));
	}

	[Fact]
	public void OverallScoreIsPostedOnlyWhenItTiesOrBeatsTheStoredBest()
	{
		Play.Start();
		Play.Menu();
		Dictionary<string, long> board = PlayGamesPlatform.Instance.leaderboards[GPGSIds.leaderboard_overall_score];
		// With a stored best of 1200, posting 900 falls short and leaves the player's entry at 0,
		// while 1500 beats it and becomes both the posted score and the stored OverallScore.
		GameInventory.instance.SetValue("OverallScore", "1200");
		GoogleLeach.instance.PostLeaderboard(GPGSIds.leaderboard_overall_score, 900);
		Assert.Equal(0, board[Environment.UserName]);
		GoogleLeach.instance.PostLeaderboard(GPGSIds.leaderboard_overall_score, 1500);
		Assert.Equal(1500, board[Environment.UserName]);
		Assert.Equal("1500", GameInventory.instance.GetValue("OverallScore"));

		// Achievements are cleared so the pantheon check starts from none. Five rivals at 2000
		// push the player to sixth; with one removed the player is fifth, which is enough.
		PlayGamesPlatform.Instance.achievements.Clear();
		for(int i = 0; i < 5; i++)
		{
			board["rival" + i] = 2000;
		}
		GoogleLeach.instance.PostLeaderboard(GPGSIds.leaderboard_overall_score, 1500);
		Assert.Null(Play.Achievement(GPGSIds.achievement_summer_crush_pantheon));
		board.Remove("rival0");
		// Posting to a board the platform lacks still triggers the rank check but creates no such
		// board.
		GoogleLeach.instance.PostLeaderboard("another board", 1500);
		Assert.Equal(100.0, Play.Achievement(GPGSIds.achievement_summer_crush_pantheon).percentCompleted);
		Assert.False(PlayGamesPlatform.Instance.leaderboards.ContainsKey("another board"));

		// One Services press signs the player out, as in the job test, and then nothing is posted,
		// so the entry stays 1500.
		Host.Do("press Services");
		GoogleLeach.instance.PostLeaderboard(GPGSIds.leaderboard_overall_score, 9999);
		Assert.Equal(1500, board[Environment.UserName]);
	}

	[Fact]
	public void AchievementReportsIgnoreZeroAndUnknownIdsAndAdvanceAllTimeTiers()
	{
		Play.Start();
		Play.Menu();
		// Zero steps and an unknown id both record nothing; advancing tier ii by 3 also gives 3
		// steps to tiers i and iii.
		GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_bomber, 0);
		GoogleLeach.instance.CheckAchievement("unknown", 5);
		Assert.Null(Play.Achievement(GPGSIds.achievement_bomber));
		Assert.Null(Play.Achievement("unknown"));
		GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_take_your_time_ii, 3);
		Assert.Equal(3, Play.Achievement(GPGSIds.achievement_take_your_time_i).steps);
		Assert.Equal(3, Play.Achievement(GPGSIds.achievement_take_your_time_iii).steps);
	}

	[Fact]
	public void EditorSkipsAQuestWithAnEmptyQuantity()
	{
		Play.Start();
		Play.Menu();
		// Typing Quest1 with no text clears the 5 entered before; the save still goes through,
		// named Level_8, with no quests and 10 turns.
		Play.Do("load LevelCreator", "press Tile/Bag", "press Quest1", "type Quest1 5", "type Quest1", "type Level 8", "type Turns 10", "type Time 30", "press Save");
		Level saved = Engine.FindAll<Level>()[0];
		Assert.Equal("Level_8", saved.gameObject.name);
		Assert.Empty(saved.level.quests);
		Assert.Equal(10, saved.level.turns);
	}

	[Fact]
	public void UnlockWithoutEnoughDiamondsSpendsNothing()
	{
		Play.Start();
		GameInventory.instance.GiveItem("Diamond_Currency", 29);
		Play.Menu();
		Assert.Contains("Message: Not enough diamonds!", Host.Do("press Level2/Unlock"));
		Host.Do("press OK");
		GameInventory.instance.GiveItem("Diamond_Currency", 1);
		Assert.Contains("Message: Unlock this level", Host.Do("press Level2/Unlock"));
		// Taking a diamond back between the question and OK shows the price is checked again on
		// confirming: with 29 left, nothing is spent and level 2 stays locked.
		GameInventory.instance.TakeItem("Diamond_Currency", 1);
		string screen = Host.Do("press OK");
		Assert.Equal(29, GameInventory.instance.GetItemBalance("Diamond_Currency"));
		Assert.DoesNotContain(" Level2 ", screen);
		Assert.Empty(JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData")).levels);
	}

	[Fact]
	public void EmptyUnityAdsGameIdIsReportedAndTheAdFails()
	{
		Play.Start();
		Engine.Load("Main");
		// gameId is private, so reflection empties it after Main loads and before the first wait
		// lets the scene run.
		typeof(UnityAdsManager).GetField("gameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Engine.FindAll<UnityAdsManager>()[0], string.Empty);
		Play.Do("wait 1", "press VideoAd", "press OK");
		Assert.True(Play.Logged("Error: Failed to initialize Unity Ads. Game ID is null or empty."));
		Assert.True(Play.Logged("Analytics event: Rewarded Video, Failed"));
		Assert.Equal(0, GameInventory.instance.GetItemBalance("Diamond_Currency"));
	}

	[Fact]
	public void LastMoveEndsTheGameWithoutAnInterstitialBeforeTen()
	{
		Play.Start();
		Play.Level(1);
		// Level 1's 15 moves less 14 leave one, which the drag uses; this first game over raises
		// the request counter only to 1, below the ten the interstitial needs.
		GridManager.instance.AddTurns(-14);
		string screen = Host.Do("drag 1,1 1,2 1,3");
		Assert.Contains("GameOver/Reason: No more moves!", screen);
		Assert.Equal(1, GameInventory.instance.GetInt("InterstitialAdRequestCounter"));
		Assert.False(Play.Logged("InterstitialAd played"));
	}

	[Fact]
	public void LasersClearTheirLineFireCaughtBombsAndTimersAddTheirStat()
	{
		Play.Start();
		Play.Skill(SkillId.Timer_Upgradable, 1, 5f);
		Play.Level(3);
		// The tap at 5,3 fires a laser whose line holds level 3's bomb, so one move gives a step
		// to both the bomber and the laser_addict achievements.
		string screen = Host.Do("tap 5,3");
		Assert.Contains("Score: Score: 94", screen);
		Assert.Contains("Moves: Moves: 19", screen);
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_bomber).steps);
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_laser_addict).steps);
		screen = Host.Do("tap " + Play.Find(TileType.ColumnLaser));
		Assert.Contains("Moves: Moves: 18", screen);
		Assert.Equal(2, Play.Achievement(GPGSIds.achievement_laser_addict).steps);
		int before = int.Parse(GridManager.instance.timerUI.text);
		Host.Do("tap " + Play.Find(TileType.Timer));
		// With the timer skill's stat at 5, the Timer tap is expected to raise the shown time by 3
		// to 5 over its value just before.
		Assert.InRange(int.Parse(GridManager.instance.timerUI.text), before + 3, before + 5);
	}
}

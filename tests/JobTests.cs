/*
 * Xunit tests that play the game end to end as a player would. Most start the engine's static
 * state with Host.Start or Play.Start, then send the host text commands such as wait, press, tap,
 * drag, type and load, and search the screen text each command returns. Beyond the screen, they
 * read state the scripts keep in singletons: GameInventory's stored values and balances,
 * GridManager's counters, PlayGamesPlatform's achievements and leaderboards, and Debug.messages
 * through Play.Logged. All commands act in order on one shared session, so any seeded data (saved
 * GameData, a skill's stat, a diamond balance) is set before the commands that should see it. The
 * Play helpers stand for routine steps such as opening the menu or a level and finding or counting
 * tiles on the 8 by 8 grid.
 */
using System;
using System.IO;
using GooglePlayGames;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, each played through the host as a player would.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Host.Start rather than Play.Start, so no skill data is seeded. The first wait is expected to
	/// leave the Intro's bar part-filled, between 0.4 and 0.8, and the second to reach Main with
	/// services signed in, an ad loaded and the message and analytics singletons present.
	/// </summary>
	[Fact]
	public void IntroFillsItsBarThenOpensMainWithTheKeptServices()
	{
		Host.Start();
		Assert.Contains("== Intro ==", Host.Do("wait 2"));
		Assert.InRange(Engine.FindAll<LoadingScreen>()[0].loadingBar.fillAmount, 0.4f, 0.8f);
		string screen = Host.Do("wait 2");
		Assert.Contains("== Main ==", screen);
		Assert.Contains("ServicesSignedIn(services_on)", screen);
		Assert.True(GoogleLeach.instance.loggedIn);
		Assert.True(AdmobManager.instance.RewardedVideoIsLoaded());
		Assert.True(MessageManager.instance && GoogleAnalyticsV4.instance);
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_comeback).steps);
	}

	[Fact]
	public void LevelListShowsStarsScoresAndOneLockedLevel()
	{
		Play.Start();
		// Worked numbers: stars 3 + 1 give the 4 collected stars checked below, and scores 1800 +
		// 700 give the 2500 overall score posted under the local user's name.
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":1,\"stars\":3,\"score\":1800},{\"id\":2,\"stars\":1,\"score\":700}],\"levelProgress\":2}");
		string screen = Play.Do("wait 5", "show");
		Assert.Contains("Level1/Stars(stars3) Level2/Stars(stars1)", screen);
		Assert.Contains("Level1/Score: <size=16>Score</size> / 1800", screen);
		// With levelProgress 2, level 3 is open and level 4 is the first locked one, so it shows
		// only its Unlock button; level 5 and later are not shown at all.
		Assert.Contains(" Level3 ", screen);
		Assert.Contains(" Level4/Unlock ", screen);
		Assert.DoesNotContain(" Level4 ", screen);
		Assert.DoesNotContain("Level5/Number", screen);
		Assert.Contains("Stars: 4", screen);
		Assert.Equal(4, GameInventory.instance.GetItemBalance("CollectedStars"));
		// The platform's boards key each entry by player name, and the local player is
		// Environment.UserName.
		Assert.Equal(2500, PlayGamesPlatform.Instance.leaderboards[GPGSIds.leaderboard_overall_score][Environment.UserName]);
	}

	/// <summary>
	/// No GameData is seeded, so only level 1 is open; it starts with 15 moves and a first quest of
	/// 12 Lifesaver1 tiles.
	/// </summary>
	[Fact]
	public void PlayLevelLoadsItsGridQuestsAndLimits()
	{
		Play.Start();
		Play.Menu();
		Assert.Contains("== Loading ==", Host.Do("press Level1"));
		string screen = Host.Do("wait 4");
		Assert.Contains("== InGame ==", screen);
		Assert.Contains("  Lifesaver1  Lifesaver1  Flipflops1  Sunglasses1 Icecream1", screen);
		Assert.Contains("Level: Level: 1", screen);
		Assert.Contains("Moves: Moves: 15", screen);
		Assert.Contains("Quest1/Count: 12", screen);
		Assert.Contains("Quest1/Tile(Lifesaver1)", screen);
	}

	[Fact]
	public void DraggedChainClearsScoresBreaksBlocksAndRefills()
	{
		Play.Start();
		Play.Level(4);
		// Blocks are counted before the drag, so the check below holds for any number level 4
		// starts with.
		int blocks = Play.Count(TileType.Block);
		string screen = Host.Do("drag 1,1 1,2 1,3");
		Assert.Contains("Score: Score: 5", screen);
		Assert.Contains("Quest1/Count: 4", screen);
		Assert.Contains("Quest2/Count: 7", screen);
		// Level 4 has 20 turns, as loading it in the editor shows in RuleTests, so one three-tile
		// chain leaves 19 and scores 5.
		Assert.Contains("Moves: Moves: 19", screen);
		// Two blocks break beside the chain, and the refill leaves no cell empty.
		Assert.Equal(blocks - 2, Play.Count(TileType.Block));
		Assert.Equal(0, Play.Count(TileType.None));
		Assert.Equal(1f, Play.Tile(2, 2).transform.localScale.x);
	}

	[Fact]
	public void BombClearsTheTilesAroundIt()
	{
		Play.Start();
		Play.Level(3);
		string screen = Host.Do("tap 2,3");
		Assert.Contains("Score: Score: 47", screen);
		Assert.Contains("Quest1/Count: 11", screen);
		Assert.Contains("Quest2/Count: 12", screen);
		Assert.Contains("Moves: Moves: 19", screen);
		// Play.Start's zero stats keep refills from dropping a new bomb, so after the tap at 2,3
		// sets off level 3's bomb, the count can be expected to be exactly 0.
		Assert.Equal(0, Play.Count(TileType.Bomb));
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_bomber).steps);
	}

	[Fact]
	public void DiamondNextToAChainIsCollected()
	{
		Play.Start();
		Play.Level(5);
		// The chain passes a diamond, which is collected into Diamond_Currency and counted for the
		// diamond_digger achievement; two diamonds remain on the grid.
		string screen = Host.Do("drag 1,3 1,4 1,5");
		Assert.Contains("Score: Score: 30", screen);
		Assert.Contains("Diamonds: 1", screen);
		Assert.Equal(1, GameInventory.instance.GetItemBalance("Diamond_Currency"));
		Assert.Equal(2, Play.Count(TileType.Diamond));
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_diamond_digger).steps);
	}

	[Fact]
	public void CompletedLevelShowsItsPanelAndOpensTheNext()
	{
		Play.Start();
		Play.Level(1);
		// Eight tiles of column 1 and four of column 2 make 12, the count of level 1's first
		// quest, finishing the level in two moves with three stars.
		string screen = Play.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8", "drag 2,1 2,2 2,3 2,4");
		Assert.Contains("LevelComplete/Title: Level complete!", screen);
		Assert.Contains("<size=12>NEW</size>", screen);
		Assert.Contains("LevelComplete/Stars(stars3)", screen);
		GameData saved = JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData"));
		Assert.Equal(1, saved.levelProgress);
		Assert.Equal(3, saved.levels[0].stars);
		// Reloading Main reads the saved result: level 1 with three stars, and level 2 now open
		// because levelProgress became 1.
		screen = Play.Do("load Main", "wait 1");
		Assert.Contains("Level1/Stars(stars3)", screen);
		Assert.Contains(" Level2 ", screen);
	}

	[Fact]
	public void TimeOutEndsTheGameAndShowsTheInterstitialAfterTen()
	{
		Play.Start();
		// The counter is stored as 11 so this game over takes it to 12, past the ten the
		// interstitial waits for. RuleTests checks that a first game over only reaches 1 and plays
		// no ad.
		GameInventory.instance.SetValue("InterstitialAdRequestCounter", "11");
		Play.Level(1);
		string screen = Host.Do("wait 62");
		Assert.Contains("GameOver/Reason: Time is up!", screen);
		// After the time-out, the drags that would finish the level only get the host's answer
		// that the grid is covered, so nothing is completed or saved.
		Assert.Equal("the grid is covered\n", Play.Do("drag 1,1 1,2 1,3 1,4 1,5 1,6 1,7 1,8", "drag 2,1 2,2 2,3 2,4"));
		Assert.DoesNotContain("Level complete!", Host.Do("show"));
		GameData saved = JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData"));
		Assert.Equal(0, saved.levelProgress);
		Assert.Empty(saved.levels);
		Assert.True(Play.Logged("InterstitialAd played"));
		Assert.Equal(12, GameInventory.instance.GetInt("InterstitialAdRequestCounter"));
		Assert.Equal(1, Play.Achievement(GPGSIds.achievement_stubborn).steps);
	}

	[Fact]
	public void GridWithNoMoveLeftIsShuffled()
	{
		Play.Start();
		// The diamond skill's stat is set to 100 before the level loads, unlike the 0 Play.Start
		// gives every skill; after the tap, 1,1 holds a diamond.
		Play.Skill(SkillId.Diamond_Upgradable, 1, 100f);
		Play.Level(3);
		string screen = Host.Do("tap 1,1");
		Assert.Contains("Shuffling(shuffling)", screen);
		Assert.Contains("Score: Score: 5", screen);
		Assert.DoesNotContain("Shuffling", Host.Do("wait 2"));
		Assert.Equal(TileType.Diamond, Play.Tile(1, 1).tile.baseType);
		Assert.Equal(58, Play.Count(TileType.Icecream1) + Play.Count(TileType.Starfish1));
		Assert.Equal(2, Play.Count(TileType.Block));
		Assert.Equal(1, Play.Count(TileType.ColumnLaser));
		// A move exists when some tile has at least two same-type tiles among its side neighbours.
		// The loop applies that rule to every cell after the shuffle.
		bool move = false;
		for(int x = 1; x <= 8; x++)
		{
			for(int y = 1; y <= 8; y++)
			{
				TileItem t = Play.Tile(x, y);
				move |= t.GetNearTiles().FindAll(n => n.tile.baseType == t.tile.baseType).Count >= 2;
			}
		}
		Assert.True(move);
	}

	[Fact]
	public void RewardedVideoTileGivesFiveMoves()
	{
		Play.Start();
		Play.Level(1);
		// Worked count: level 1's 15 moves less 6 leaves 9, and the drag leaves 8. The tap on the
		// ad tile takes one more, and the 5 from the video bring the total to 12.
		GridManager.instance.AddTurns(-6);
		Host.Do("drag 1,1 1,2 1,3");
		Assert.Equal(1, Play.Count(TileType.RewardedVideoAd));
		string screen = Host.Do("tap " + Play.Find(TileType.RewardedVideoAd));
		Assert.Contains("Message: Watch a short video and get 5 moves!", screen);
		Assert.Contains("Paused/Title", screen);
		screen = Host.Do("press OK");
		Assert.Contains("Message: You gained <color=#00E4DBFF>5</color> moves!", screen);
		Assert.Contains("Moves: Moves: 12", screen);
	}

	[Fact]
	public void LockedLevelUnlocksForThirtyDiamonds()
	{
		Play.Start();
		// Thirty diamonds is the exact price, so the balance ends at 0. The unlock is saved as a
		// GameData level entry with id 2, the same form that opens level 4 in RuleTests without
		// any progress.
		GameInventory.instance.GiveItem("Diamond_Currency", 30);
		Play.Menu();
		Assert.Contains("Message: Unlock this level", Host.Do("press Level2/Unlock"));
		string screen = Host.Do("press OK");
		Assert.Contains("Diamonds: 0", screen);
		Assert.Contains(" Level2 ", screen);
		Assert.Contains(" Level3/Unlock ", screen);
		GameData saved = JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData"));
		Assert.Equal(2, saved.levels[0].id);
	}

	[Fact]
	public void SkillUpgradeSpendsDiamondsAndFeedsTheStoredStat()
	{
		// Host.Start leaves the skills unstored, so the bomb shows its starting drop rate of 2%
		// with 3% next. Level 1's three stars are seeded because an upgrade also asks for stars,
		// and the 10 diamonds cover the cost exactly.
		Host.Start();
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":1,\"stars\":3,\"score\":1800}],\"levelProgress\":1}");
		GameInventory.instance.GiveItem("Diamond_Currency", 10);
		Assert.Contains("Bomb/Stat: Drop rate: 2% - Next: 3%", Play.Menu());
		Assert.Contains("Message: Upgrade item?", Host.Do("press Bomb/Upgrade"));
		string screen = Host.Do("press OK");
		Assert.Contains("Bomb/Level: Lv.2", screen);
		Assert.Contains("Diamonds: 0", screen);
		SkillData stored = JsonMapper.ToObject<SkillData>(GameInventory.instance.GetValue("Bomb_Upgradable"));
		Assert.Equal(2, stored.level);
		Assert.Equal(3f, stored.statIncrease);
	}

	[Fact]
	public void FinishedUnityAdsVideoGivesTenDiamonds()
	{
		Play.Start();
		Play.Menu();
		// The Unity Ads video finishes here, giving 10 diamonds and logging a Finished analytics
		// event; RuleTests covers the Failed path.
		Assert.Contains("Message: Watch a short video and get", Host.Do("press VideoAd"));
		string screen = Host.Do("press OK");
		Assert.Contains("Message: You gained <color=#CA3548FF>10</color> diamonds!", screen);
		Assert.Contains("Diamonds: 10", screen);
		Assert.True(Play.Logged("Analytics event: Rewarded Video, Finished"));
	}

	[Fact]
	public void PlayGamesTogglesAndShowsAchievementsAndLeaderboards()
	{
		Play.Start();
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":1,\"stars\":2,\"score\":900}],\"levelProgress\":1}");
		Play.Menu();
		Assert.Equal(900, PlayGamesPlatform.Instance.leaderboards[GPGSIds.leaderboard_overall_score][Environment.UserName]);
		// Alone on the board the player ranks first, which earns the pantheon achievement;
		// RuleTests shows a place in the top five is enough.
		Assert.Equal(100.0, Play.Achievement(GPGSIds.achievement_summer_crush_pantheon).percentCompleted);
		// The first Services press signs out and the second signs back in, so the three buttons
		// after it act while signed in.
		Assert.DoesNotContain("ServicesSignedIn", Host.Do("press Services"));
		Assert.False(GoogleLeach.instance.loggedIn);
		Assert.Contains("ServicesSignedIn", Host.Do("press Services"));
		// Each button logs its list (all achievements, the board's entries with scores, the
		// player's own achievements), which Play.Logged finds by substring.
		Play.Do("press Achievements", "press Leaderboards", "press Progress");
		Assert.True(Play.Logged("Achievements:\n\t" + GPGSIds.achievement_comeback));
		Assert.True(Play.Logged("Leaderboards:\n\t" + GPGSIds.leaderboard_overall_score + " " + Environment.UserName + " 900"));
		Assert.True(Play.Logged("My achievements:"));
	}

	[Fact]
	public void MenuMessagesOpenTheTutorialResetAndQuit()
	{
		Play.Start();
		GameInventory.instance.SetValue("GameData", "{\"levels\":[{\"id\":1,\"stars\":3,\"score\":1800}],\"levelProgress\":1}");
		GameInventory.instance.GiveItem("Diamond_Currency", 40);
		// Stars, 40 diamonds and a level-3 bomb are seeded so the reset has something to clear;
		// afterwards diamonds and stars read 0, the bomb is back to Lv.1 and the saved levels are
		// empty.
		Play.Skill(SkillId.Bomb_Upgradable, 3, 4f);
		Play.Menu();
		Assert.Contains("Tutorial/Title", Play.Do("press Tutorial", "press OK"));
		Assert.Equal(100.0, Play.Achievement(GPGSIds.achievement_tutorial).percentCompleted);
		Play.Do("press Tutorial/Close", "press Reset");
		string screen = Play.Do("press OK", "wait 1");
		Assert.Contains("== Main ==", screen);
		Assert.Contains("Diamonds: 0", screen);
		Assert.Contains("Stars: 0", screen);
		Assert.Contains("Bomb/Level: Lv.1", screen);
		Assert.DoesNotContain("Message:", screen);
		Assert.Empty(JsonMapper.ToObject<GameData>(GameInventory.instance.GetValue("GameData")).levels);
		Assert.Contains("Message: Quit game?", Host.Do("press Quit"));
		Host.Do("press OK");
		// Confirming Quit sets Engine.quit.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PauseStopsTheClock()
	{
		Play.Start();
		Play.Level(1);
		string paused = Host.Do("press Pause");
		Assert.Contains("Paused/Title: Paused", paused);
		// The timer text is read while paused; it must stay the same through a wait of 3 and
		// change within a wait of 2 after the second Pause press resumes play.
		string time = GridManager.instance.timerUI.text;
		Host.Do("wait 3");
		Assert.Equal(time, GridManager.instance.timerUI.text);
		Host.Do("press Pause");
		Host.Do("wait 2");
		Assert.NotEqual(time, GridManager.instance.timerUI.text);
	}

	[Fact]
	public void LevelEditorPaintsSavesAndLoads()
	{
		Play.Start();
		Play.Menu();
		// Dragging from 1,1 to 3,1 paints those cells with the chosen Bag, the first quest is
		// given Bag with quantity 5, and the level number, turns and time are typed into their
		// fields.
		Play.Do("load LevelCreator", "press Tile/Bag", "drag 1,1 2,1 3,1", "press Quest1", "type Quest1 5", "type Level 9", "type Turns 12", "type Time 40");
		string screen = Host.Do("press Save");
		Assert.Contains("  Bag         Bag         Bag         None", screen);
		Assert.Contains("saved Level_9: turns 12, time 40, quests Bag x5", screen);
		Assert.Contains("    Bag         Bag         Bag         None", screen);
		// Loading level 4 refills the editor's grid and fields from its data (two quests, 20
		// turns, time 75, Quest3 empty) while the earlier save's message stays on screen.
		screen = Play.Do("type Level 4", "press Load");
		Assert.Contains("  Bag         Flipflops1  Bag         Block       Bag         Flipflops1", screen);
		Assert.DoesNotContain("[", screen);
		Assert.Contains("Quest1/Tile(Block) Quest2/Tile(Bag)", screen);
		Assert.Contains("Quest1=6 Quest2=10 Quest3= Level=4 Turns=20 Time=75", screen);
		Assert.Contains("saved Level_9: turns 12, time 40, quests Bag x5", screen);
	}

	[Fact]
	public void LogViewerWritesEachMessageOnce()
	{
		// Console.Out is swapped for a StringWriter and restored in finally, so a failing step
		// still gives later tests the real console.
		TextWriter console = Console.Out;
		StringWriter written = new StringWriter();
		Console.SetOut(written);
		try
		{
			Host.Start();
			Debug.Log("shown in the viewer");
			Host.Do("wait 0.1");
		}
		finally
		{
			Console.SetOut(console);
		}
		string log = written.ToString();
		Assert.Contains("log: shown in the viewer", log);
		// First and last index are equal only when the text occurs once; the line above already
		// rules out none.
		Assert.Equal(log.IndexOf("shown in the viewer"), log.LastIndexOf("shown in the viewer"));
	}

	[Fact]
	public void AnimatorStatesResetThemselvesAndTheSpinnerTurns()
	{
		Play.Start();
		// levelProgress 2 with no level entries opens level 3, the same n - 1 rule Play.Level
		// uses.
		GameInventory.instance.SetValue("GameData", "{\"levels\":[],\"levelProgress\":2}");
		Play.Menu();
		Host.Do("press Level3");
		Assert.InRange(Engine.FindAll<Rotate>()[0].transform.eulerAngles.y, 90f, 101f);
		Play.Do("wait 4", "tap 1,1");
		Assert.True(Play.Logged("AudioSource plays timer"));
		// Each animator bool checked here is expected to be false again once its one-shot state
		// has played.
		Assert.False(GridManager.instance.timerAnim.GetBool("PlayOnce"));
		Assert.False(GridManager.instance.timerBarAnim.GetBool("AddTime"));
		Assert.False(Play.Tile(1, 1).GetComponent<Animator>().GetBool("Drop"));
		Assert.False(Play.Tile(1, 1).blip_anim.GetBool("PlayOnce"));
	}

	[Fact]
	public void SoundsFollowTheChainAndKeepTheVolume()
	{
		Play.Start();
		Play.Menu();
		// The volume is set in the menu before the level loads and must come through the scene
		// change unchanged.
		AudioManager.instance.audioSource.volume = 0.25f;
		Play.Do("press Level1", "wait 4");
		Assert.Equal(0.25f, AudioManager.instance.audioSource.volume);
		Host.Do("drag 1,1 1,2 1,3 1,4");
		Assert.True(Play.Logged("AudioSource plays pop4 at volume 0.25"));
		// Four tiles play pop4, but eight play pop6, not pop8. Together the two chains make 12
		// tiles, level 1's first-quest count, which plays quest_complete.
		Host.Do("drag 2,1 2,2 2,3 2,4 2,5 2,6 2,7 2,8");
		Assert.True(Play.Logged("AudioSource plays pop6 at volume 0.25"));
		Assert.True(Play.Logged("AudioSource plays quest_complete"));
		Assert.True(Play.Logged("AudioMixer transition to InGame"));
	}

	[Fact]
	public void MultiKeyDictionaryAddsOnReadAndChecksBothKeys()
	{
		MultiKeyDictionary<string, int, string> d = new MultiKeyDictionary<string, int, string>();
		Assert.False(d.ContainsKey("a", 1));
		// Assigning through the indexer needs no prior add, because reading d["a"] creates the
		// inner dictionary.
		d["a"][1] = "one";
		Assert.True(d.ContainsKey("a", 1));
		Assert.False(d.ContainsKey("a", 2));
		// Reading an absent outer key adds an empty inner dictionary, so the one-key ContainsKey
		// turns true with no value ever set.
		Assert.Empty(d["b"]);
		Assert.True(d.ContainsKey("b"));
		Assert.Equal("one", d["a"][1]);
	}
}

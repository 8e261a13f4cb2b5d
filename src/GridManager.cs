/*
 * Runs a swipe-to-match tile board. It loads a level's layout onto the tile objects already placed
 * under this transform, lets the player drag chains of adjacent same-type tiles, clears them,
 * refills the emptied slots and scores the result. Touch events from the tiles go to
 * OnTileDownEvent, OnTileEnterEvent and OnTileUpEvent, which build selectedList and then either
 * fire a special tile's skill or start the DestroyTiles coroutine. DestroyTiles scores the tiles,
 * counts quest items, chains into other special tiles and queues the cleared tiles. The repeating
 * UpdateClock runs the countdown and later calls CreateNewTilesFunc, which refills the rows and
 * checks that a move is still possible. Level results are kept as JSON through GameInventory.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;
using UnityEngine.UI;

public class GridManager : MonoBehaviour 
{
		/// <summary>
		/// Drop chances for special tiles on the 0 to 99999 scale used by CreateNewTilesFunc. They
		/// are filled in Start. extraTimeReward instead holds the seconds a Timer tile adds.
		/// </summary>
		private float diamondDrop;
	    private float wildcardDrop;
		private float bombDrop;
		private float laserDrop;
		private float timerDrop;
		private float extraTimeReward;

		static GridManager gridMan_instance;
        public static GridManager instance
        {
            get { return gridMan_instance; }
        }

		/// <summary>
		/// Tiles of the current chain in the order they were added. Skills and DestroyTiles also
		/// append to this list, and DestroyTiles empties it once a pass is processed.
		/// </summary>
		[HideInInspector] public List<TileItem> selectedList = new List<TileItem>();
		/// <summary>
		/// Ordinary tile types of the current level, each listed once. It is used for random
		/// refills and for turning blocks and diamonds into plain tiles.
		/// </summary>
		[HideInInspector] public List<TileType> spawnTileTypeList = new List<TileType>();
		[HideInInspector] public GameData gameData = new GameData();
		[HideInInspector] public bool interactable = true;
		[HideInInspector] public string levelSuffix = string.Empty;

		/// <summary>
		/// tile1 is the tile that began the current press and stays null when that tile's type is
		/// non-selectable. tile2 is the tile last entered or released.
		/// </summary>
		TileItem tile1;
		TileItem tile2;
		public TileItem tempTile;
		public TileItem latestTile;

		/// <summary>
		/// Row transforms touched by recent clears. CreateNewTilesFunc renumbers each of them and
		/// then empties this list.
		/// </summary>
		List<Transform> tileRowList = new List<Transform>();
		List<Transform> dropTileList = new List<Transform>();
		/// <summary>
		/// Blocks and diamonds next to a cleared chain, gathered once per DestroyTiles pass, so a
		/// neighbour of several chain tiles is converted and counted only once.
		/// </summary>
		List<TileItem> blockTiles = new List<TileItem>();
		List<TileItem> diamondTiles = new List<TileItem>();
		List<TileItem> levelDropQuestItemTiles = new List<TileItem>();

		bool hasBlockTiles = false;

		[Header("Score/Turns/Timer UI")]

		public int score = 0;
		public Text scoreUI;
		public Text levelUI;
		int turns;
		int totalTurns;
		int levelId;
		public Text turnsUI;
		float time;
		float totalTime;
		public Text timerUI;
		public Image timerFill;
		int collectedDiamonds = 0;
		public Text diamondsUI;

		[Header("Main Menu UI's")]

		public Text finalScoreUI;
		public Text bestScoreUI;
		public Image levelStarsUI;
		public Sprite[] starsList;
		public Image sufflingUI;

		[Header("Skill Animations")]

		public Animator bombAnim;
		public Animator laserRowBombAnim;
		public Animator laserColumnBombAnim;
		public Animator timerAnim;
		public Animator timerBarAnim;
		public Animator diamondsAnim;

		/// <summary>
		/// Until the current diamond or timer tile is used up, no second one spawns. The
		/// rewarded-video flag stays set until CreateLevel resets it, so that tile appears at most
		/// once per level.
		/// </summary>
		bool activeDiamond = false;
		bool activeTimer = false;
		bool activeRewardedVideo = false;

		[Header("Tile Types")]

		public GameObject[] allTiles;

		TileType selectedTileType;
		bool hasMulticolor;
		public TileType[] nonSelectableTileTypes;

		/// <summary>
		/// True between a press and its release, so entering tiles extends a chain only while
		/// dragging.
		/// </summary>
		bool canCheck4Tiles = false;

 	 	/// <summary>
 	 	/// Delay that UpdateClock counts down in steps of 0.1. When it runs out and
 	 	/// createNewTilesBool is set, the tiles queued in createNewTilesCounterList are refilled.
 	 	/// </summary>
 	 	float createNewTilesCounter = 0f;
		bool createNewTilesBool = false;
		List<TileItem> createNewTilesCounterList = new List<TileItem>();

		void Awake()
        {
            // The first instance to wake becomes the shared instance. A later copy destroys its
            // own game object.
            if (gridMan_instance != null)
            {
                if (gridMan_instance != this)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                gridMan_instance = this;
            }
        }

		void Start ()
		{
			// The tile prefabs must be loaded before CreateLevel runs, because GetTileSprite and
			// GetTileColor search this array.
			allTiles = Resources.LoadAll<GameObject> ("Tiles");

			levelSuffix = GameInventory.instance.GetValue("SelectedLevel");

			// statIncrease is multiplied by 1000 to fit the 100000 scale, so a value of 2 becomes
			// 2000, which is a 2% chance. The timer chance is fixed at 2500, or 2.5%.
			diamondDrop = GetUpgradableData(SkillId.Diamond_Upgradable.ToString()) * 1000;
			wildcardDrop = GetUpgradableData(SkillId.Wildcard_Upgradable.ToString()) * 1000;
			bombDrop = GetUpgradableData(SkillId.Bomb_Upgradable.ToString()) * 1000;
			laserDrop = GetUpgradableData(SkillId.Laser_Upgradable.ToString()) * 1000;
			timerDrop = 2500f;
			extraTimeReward = GetUpgradableData(SkillId.Timer_Upgradable.ToString());

			CreateLevel(levelSuffix);
		}

		public void CreateLevel(string level)
		{
			// Stops a clock still running from a previous level before the state below is reset.
			CancelInvoke("UpdateClock");
			
			levelSuffix = level;
			spawnTileTypeList.Clear ();
			score = 0;
			scoreUI.text = "Score: " + score.ToString();
			levelDropQuestItemTiles.Clear();
			selectedList.Clear();
			tileRowList.Clear();
			dropTileList.Clear();
			blockTiles.Clear();
			diamondTiles.Clear();
			createNewTilesCounterList.Clear();
			activeTimer = false;
			activeDiamond = false;
			canCheck4Tiles = false;
			activeRewardedVideo = false;

			AudioManager.instance.SwitchToInGameSnapshot();

			try
			{
				if(GoogleAnalyticsV4.instance) {
					GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder().SetEventCategory("PlayingLevel").SetEventAction(level));
				}
			}catch(Exception e){
				print("GoogleAnalyticsV4 error: " + e);
			}

			// current tiles, scene object
			List<TileItem> all_tiles = new List<TileItem>();
			// Collects the scene's tile objects in hierarchy order, row by row. tiles[index] below
			// relies on the level grid listing its types in this same order and having at least as
			// many entries as there are scene tiles.
			foreach (Transform row in this.transform)
			{
				foreach (Transform tile in row)
				{
					all_tiles.Add(tile.gameObject.GetComponent<TileItem>());
				}
			}

			// next level tiles
			List<TileType> tiles = new List<TileType>();
			var _level = (GameObject)Resources.Load("Levels/Level_" + level, typeof(GameObject));
			tiles.AddRange(_level.GetComponent<Level>().level.grid);
			levelUI.text = "Level: " + level;

			foreach (var _tt in tiles)
			{
				if (_tt == TileType.Block)
				{
					hasBlockTiles = true;
				}

				// Only ordinary types go into the spawn list, so random refills and converted
				// blocks never produce special tiles.
				if (!spawnTileTypeList.Contains(_tt) && _tt != TileType.None && _tt != TileType.Block && _tt != TileType.Diamond && _tt != TileType.Multicolor && _tt != TileType.Bomb && _tt != TileType.RowLaser && _tt != TileType.ColumnLaser && _tt != TileType.Timer && _tt != TileType.RewardedVideoAd)
				{
					spawnTileTypeList.Add(_tt);
				}
			}

			// Int32.Parse throws a FormatException when the level name is not a whole number.
			levelId = Int32.Parse(level);
			
			turns = _level.GetComponent<Level>().level.turns;
			totalTurns = turns;
			turnsUI.text = "Moves: " + turns.ToString();
			
			time = _level.GetComponent<Level>().level.time;
			// A level with no time set gets 45 seconds.
			if(time == 0) {
				time = 45f;
			}
			totalTime = time;
			timerUI.text = time.ToString();
			timerFill.fillAmount = time/totalTime;

			QuestManager.instance.InitQuests(_level.GetComponent<Level>().level.quests);

			collectedDiamonds = GameInventory.instance.GetItemBalance("Diamond_Currency");
			diamondsUI.text = collectedDiamonds.ToString(); 

			// create tiles
			int _cx = 1, _cy = 1;
			int index = 0;
			foreach (var _ti in all_tiles)
			{
				_ti.ClearAnimationState();

				Sprite _s = GetTileSprite(tiles[index]);
				Color _c = GetTileColor(tiles[index]);

				_ti.SetupColor(tiles[index], _s, _c);
				// The sibling index is stored so that CreateNewTilesFunc can put fixed tiles back
				// in their slot after a refill.
				_ti.tile.siblingIndex = _ti.transform.GetSiblingIndex();

				// gridPoint.y counts from 1 to 8 within a row and then x moves on. With eight
				// tiles per row, the ninth tile gets (2, 1) and the tenth gets (2, 2).
				_ti.tile.gridPoint = new Vector2(_cx, _cy);
				_cy++;
				if (_cy == 9)
				{
					_cy = 1;
					_cx++;
				}
				index++;
			}

			// Stored progress is reloaded before the clock starts. The clock then ticks every 0.1
			// seconds.
			JsonToGameData();
			InvokeRepeating("UpdateClock", 0.01f, 0.1f);
		}

		public int GetPlayingLevel()
		{
			return levelId;
		}

		/// <summary>
		/// Reads the inventory value stored under the skill id, parses it as a SkillData JSON
		/// object and returns its statIncrease.
		/// </summary>
		float GetUpgradableData(string upgreadableId)
		{
			// upgreadable string json
			var jsonValue = GameInventory.instance.GetValue(upgreadableId);

			// upgradable json to skilldata
			var skillData = JsonMapper.ToObject<SkillData>(jsonValue);

			return skillData.statIncrease;
		}

		public void GameDataToJson()
		{
			// Saves the whole GameData, all level records and levelProgress, as one JSON string
			// under the GameData key. JsonToGameData reads it back.
			string data = JsonMapper.ToJson(gameData);
			GameInventory.instance.SetValue("GameData", data);
		}

		void JsonToGameData()
		{
			string data = GameInventory.instance.GetValue("GameData");
			gameData = JsonMapper.ToObject<GameData>(data);
		}

		/// <summary>
		/// Only a completed quest earns stars, bonus points and a saved record. Otherwise only the
		/// elapsed-time achievement check runs, with totalTime minus time in whole seconds.
		/// </summary>
		public void CalculateScore(bool questCompleted)
		{
			bool isnew = false;
			int stars = 0;

			if(GoogleLeach.instance)
			{
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_take_your_time_i, (int)(totalTime - time));
			}

			if (questCompleted)
			{
				stars += 1;

				if(GoogleLeach.instance)
				{
					if(time < 1)
					{
						GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_in_the_nick_of_time, 100);
					}
				}

				// quest completed, so finish level.

				// game stats for stars
				if (turns >= totalTurns / 5 || time >= totalTime / 5)
				{
					stars += 1;
				}
				// Leftover time and moves become bonus points. For example, 10.5 s and 4 moves add
				// (int)262.5 + 100 = 362.
				score += (int)(time * 25f);
				score += (turns * 25);
				scoreUI.text = "Score: " + score.ToString();

				// score for stars
				if (score >= 1500)
				{
					// A total of 1500 or more, bonus included, earns the third star, so a
					// completed level gets 1 to 3 stars.
					stars += 1;
				}

				// update gameData
				var _lid = new LevelId();
				_lid.id = levelId;
				_lid.stars = stars;
				_lid.score = score;
				// An existing record for this level is replaced, stars included, only when the new
				// score is higher. A first completion adds a new record. A missing GameData, or
				// one with no levels, is rebuilt holding just this entry.
				if (gameData != null)
				{
					if (gameData.levels.Count > 0)
					{
						if (gameData.levels.Find(i => i.id == _lid.id) == null)
						{
							gameData.levels.Add(_lid);
							isnew = true;
						}
						else
						{
							var _found = gameData.levels.Find(i => i.id == _lid.id);
							if (_found.score < score)
							{
								_found.stars = stars;
								_found.score = score;
								isnew = true;
							}
						}
					}
					else
					{
						gameData = new GameData();
						gameData.levels = new List<LevelId>();
						gameData.levels.Add(_lid);
						isnew = true;
					}
				}
				else
				{
					gameData = new GameData();
					gameData.levels = new List<LevelId>();
					gameData.levels.Add(_lid);
					isnew = true;

				}
				// levelProgress keeps the highest level id completed so far.
				if (gameData.levelProgress < _lid.id && stars > 0) {
					gameData.levelProgress = _lid.id;
				}

				// UI

				finalScoreUI.text = "Score: " + score.ToString();
				// The best line and the star image show the stored record, which can be higher
				// than this run's score. NEW marks a record that was added or improved.
				var _bestScore = gameData.levels.Find(i => i.id == _lid.id);
				bestScoreUI.text = "Best: " + _bestScore.score.ToString();
				if (isnew)
				{
					bestScoreUI.text += " <size=12>NEW</size>";
				}

				// Zero stars hides the image by making it fully transparent. One to three stars
				// pick starsList entries 0 to 2.
				switch(_bestScore.stars) {
				case 0:
					levelStarsUI.sprite = null;
					levelStarsUI.color = new Color(0, 0, 0, 0);
					break;
				case 1:
					levelStarsUI.sprite = starsList[0];
					break;
				case 2:
					levelStarsUI.sprite = starsList[1];
					break;
				case 3:
					levelStarsUI.sprite = starsList[2];
					break;
				}

				GameDataToJson();
			}
		}

		/// <summary>
		/// Adds seconds without changing totalTime, so after a bonus time can exceed totalTime. The
		/// label shows whole seconds only.
		/// </summary>
		public void AddTime(float sec)
		{
			time += sec;
			timerUI.text = ((int)time).ToString();
			timerFill.fillAmount = time/totalTime;
		}

		public void AddTurns(int t)
		{
			turns += t;
			turnsUI.text = "Moves: " + turns.ToString();
		}

		/// <summary>
		/// Starts a new chain by resetting both tile slots and enabling dragging. A tile whose type
		/// is in nonSelectableTileTypes leaves tile1 null. OnTileUpEvent later treats that as a tap
		/// which fires the tile's skill.
		/// </summary>
		public void OnTileDownEvent(TileItem ti)
		{
			// set tile selection vars
			tile1 = null;
			tile2 = null;

			canCheck4Tiles = true;

			if (tile1 == null && !nonSelectableTileTypes.Contains(ti.tile.baseType))
			{
				selectedTileType = ti.tile.baseType;

				tile1 = ti;
				selectedList.Add(tile1);
				latestTile = tile1;
				latestTile.ToggleSelectionAnimation(true);
			}
		}

		public void OnTileEnterEvent(TileItem ti)
		{
			// Entering the tile the chain began on is ignored, and so is any entry after release.
			if (canCheck4Tiles && tile1 != ti)
			{
				tile2 = ti;

				// multicolor tile logic
				//	basically, f1 multicolor, so now type is second tile.
				if (!nonSelectableTileTypes.Contains(tile2.tile.baseType))
				{
					// A chain can switch its type once through a Multicolor tile. For example,
					// Blue, then Multicolor, then Red: Red differs from Blue and a Multicolor tile
					// is already in the list, so the chain continues as Red. hasMulticolor then
					// blocks any further switch.
					if (!hasMulticolor)
					{
						if (tile2.tile.baseType != TileType.Multicolor && tile2.tile.baseType != selectedTileType)
						{
							if (selectedList.Find(i => i.tile.baseType == TileType.Multicolor) != null)
							{
								hasMulticolor = true;

								selectedTileType = tile2.tile.baseType;
							}
						}
					}

					// approved tiles hit tests, basic swipe
					if (tile2.tile.baseType == selectedTileType || tile2.tile.baseType == TileType.Multicolor)
					{
						// A tile joins only if it touches the most recently added tile, so the
						// chain stays a connected path.
						if (tile2.GetNearTiles().Contains(latestTile))
						{
							if (!selectedList.Contains(tile2))
							{
								selectedList.Add(tile2);
								latestTile = tile2;
								latestTile.ToggleSelectionAnimation(true);
							}
							else
							{
								// Entering a tile that is already in the chain removes the last
								// tile from the chain and makes the tile before it the latest one,
								// which lets the player drag back along the path.
								int lastIdx = selectedList.IndexOf(tile2);
								if (lastIdx < selectedList.Count)
								{
									TileItem li = selectedList.Last();
									li.ToggleSelectionAnimation(false);
									selectedList.Remove(li);
									latestTile = selectedList.Last();
								}
							}
						}
					}
				}
			}
		}

		public void OnTileUpEvent(TileItem ti)
		{
			canCheck4Tiles = false;

			// A null tile1 means the press began on a non-selectable tile. Releasing it fires that
			// tile's skill, with "self" so that the tile is cleared and a move is spent.
			if (tile1 == null)
			{
				tile2 = ti;
				if (tile2.tile.baseType == TileType.Bomb)
				{
					UsedBombSkill(ti.transform.position, tile2, "self");
				}
				else if (tile2.tile.baseType == TileType.RowLaser)
				{
					UsedRowLaserSkill(ti.transform.position, tile2, "self");
				}
				else if (tile2.tile.baseType == TileType.ColumnLaser)
				{
					UsedColumnLaserSkill(ti.transform.position, tile2, "self");
				}
				else if (tile2.tile.baseType == TileType.Timer)
				{
					UsedTimerSkill(ti.transform.position, tile2, "self");
				}
				else if (tile2.tile.baseType == TileType.RewardedVideoAd)
				{
					UsedRewardedVideoSkill(ti.transform.position, tile2, "self");
				}
			}
			else
			{
				// Chains of fewer than three tiles are dropped without scoring.
				if (selectedList.Count > 2)
				{
					// a multicolor tile among only 3 selected tiles clears the selection.
					if (selectedList.Count == 3)
					{
						if (selectedList.Find(x => x.tile.baseType == TileType.Multicolor))
						{
							ClearTiles();
						} 
						else if (tile1 != null && tile1.tile.baseType != TileType.Bomb && tile1.tile.baseType != TileType.RowLaser && tile1.tile.baseType != TileType.ColumnLaser && tile1.tile.baseType != TileType.Timer)
						{
							StartCoroutine(DestroyTiles(0, 0, null));
						}
					}
					else
					{
						// A chain whose first tile is a Bomb, laser or Timer is not destroyed
						// here.
						if (tile1 != null && tile1.tile.baseType != TileType.Bomb && tile1.tile.baseType != TileType.RowLaser && tile1.tile.baseType != TileType.ColumnLaser && tile1.tile.baseType != TileType.Timer)
						{
							StartCoroutine(DestroyTiles(0, 0, null));
						}
					}
				}
				else
				{
					ClearTiles();
				}
			}
		}

		void UpdateClock()
		{
			// While interactable is false the countdown is frozen, but the refill check below
			// still runs.
			if (interactable) {
				if (time > 0) {
					// Time drops by 0.1 on each 0.1 s tick, so it runs in real seconds. The label
					// truncates, so 4.95 shows 4.
					time -= 0.1f;
					timerUI.text = ((int)time).ToString ();
					timerFill.fillAmount = time/totalTime;
				} else {
					timerUI.text = "0";
					CancelInvoke ("UpdateClock");
					Invoke ("GameOver", 0.25f);
				}
			}
			// create new tiles timer
			if (createNewTilesCounter > 0)
			{
				createNewTilesCounter -= 0.1f;
			} else {
				if (createNewTilesBool)
				{
					createNewTilesBool = false;
					CreateNewTilesFunc();
				}
			}
		}

		/// <summary>
		/// destrType tells what caused the clear: 0 a swipe, 1 a bomb, 2 a row laser, 3 a timer or
		/// rewarded tile, 4 a column laser. When destrList is given, it is merged into selectedList
		/// and marks a chained clear that costs no move.
		/// </summary>
		IEnumerator DestroyTiles(int destrType, float waitTime, List<TileItem> destrList)
		{
			// Waits 0.1 seconds beyond waitTime. Chained blasts pass 0.2, so they land 0.3 seconds
			// after their trigger.
			yield return new WaitForSeconds(waitTime + 0.1f);

			if(destrList != null)
				selectedList.AddRange(destrList);
			
            // Every tile in the merged list is scored, so a blast area scores like a chain of the
            // same length.
            IncreaseScore (selectedList.Count);

			// blocks, diamond and quest score
			if (destrType == 0)
			{
				// A plain chain counts all its tiles as the first tile's type. A chain with a
				// Multicolor tile counts each tile under its own type.
				if (!hasMulticolor)
				{
					QuestManager.instance.AddQuestItem(selectedList.Count, selectedList[0].tile.baseType);
				}
				foreach (TileItem ti in selectedList)
				{
					if (hasMulticolor)
					{
						QuestManager.instance.AddQuestItem(1, ti.tile.baseType);
					}

					// Blocks and diamonds next to any chain tile are turned into ordinary tiles.
					// Only swipes do this.
					List<TileItem> _nl = new List<TileItem>();
					_nl.AddRange(ti.GetNearTiles());
					foreach (TileItem nti in _nl)
					{
						if (nti.tile.baseType == TileType.Block)
						{
							if (!blockTiles.Contains(nti))
							{
								blockTiles.Add(nti);
								DestroyBlockTile(nti);
							}
						}
						else
						{
							if (nti.tile.baseType == TileType.Diamond)
							{
								if (!diamondTiles.Contains(nti))
								{
									diamondTiles.Add(nti);
									DestroyBlockTile(nti);
								}
							}
						}
					}
				}
			}

			if (blockTiles.Count > 0)
			{
				QuestManager.instance.AddQuestItem(blockTiles.Count, TileType.Block);
			}

			// Each diamond adds one currency item and 25 points. Clearing activeDiamond lets a new
			// diamond drop.
			if (diamondTiles.Count > 0)
			{
				AudioManager.instance.PlayDiamondSound();
				diamondsAnim.SetBool("PlayOnce", true);

				GameInventory.instance.GiveItem("Diamond_Currency", diamondTiles.Count);

				collectedDiamonds += diamondTiles.Count;
				diamondsUI.text = collectedDiamonds.ToString();

				score += (diamondTiles.Count * 25);
				scoreUI.text = "Score: " + score.ToString();

				activeDiamond = false;

				if(GoogleLeach.instance)
				{
					GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_diamond_digger, diamondTiles.Count);
				}
			}


			AudioManager.instance.PlayPopSound(selectedList.Count);

			/// remote trigger
			foreach (TileItem ti in selectedList)
			{
				if (ti.tile.baseType != TileType.None)
				{
					// A special tile caught in a clear fires its skill as "remote", except when
					// destrType matches its own kind. That keeps the tile that started this pass,
					// which is itself in the list, from firing again, but it also means a bomb
					// caught in another bomb's blast does not fire. RewardedVideoAd tiles are
					// never fired here.
					if (ti.tile.baseType == TileType.Timer && destrType != 3)
					{
						UsedTimerSkill(ti.transform.position, ti, "remote");
					}
					
					if (ti.tile.baseType == TileType.Bomb && destrType != 1)
					{
						UsedBombSkill(ti.transform.position, ti, "remote");
					}
					
					if (ti.tile.baseType == TileType.RowLaser && destrType != 2)
					{
						UsedRowLaserSkill(ti.transform.position, ti, "remote");
					}
					
					if (ti.tile.baseType == TileType.ColumnLaser && destrType != 4)
					{
						UsedColumnLaserSkill(ti.transform.position, ti, "remote");
					}

					ti.PlayBlipAnimation();
					
					if (destrType != 0)
					{
						QuestManager.instance.AddQuestItem(1, ti.tile.baseType);
					}

					// Each cleared tile's row is queued for renumbering. Unselected tiles above it
					// in that row, those with a smaller gridPoint.y, are noted as falling.
					if (!tileRowList.Contains(ti.transform.parent))
					{
						tileRowList.Add(ti.gameObject.transform.parent);
					}
					foreach (Transform _t in ti.transform.parent)
					{
						if (_t.gameObject.GetComponent<TileItem>().tile.gridPoint.y < ti.tile.gridPoint.y && !selectedList.Contains(_t.gameObject.GetComponent<TileItem>()))
						{
							if (!dropTileList.Contains(_t))
							{
								dropTileList.Add(_t);
							}
						}
					}

					// Each cleared tile is queued once for refill, and queuing it restarts the
					// refill delay.
					if (!createNewTilesCounterList.Contains(ti))
					{
						createNewTilesCounter = 0.1f;
						createNewTilesBool = true;	
						createNewTilesCounterList.Add(ti);
					}
   			 	}
			}

			// The shared lists are emptied so the next pass starts fresh. A chained pass that is
			// still waiting will fill selectedList with its own tiles.
			levelDropQuestItemTiles.Clear();
			selectedList.Clear();
			dropTileList.Clear();
			blockTiles.Clear();
			diamondTiles.Clear();

			hasMulticolor = false;

			// Only a pass started by the player costs a move. Chained passes supply a list and
			// leave the move count alone.
			if(destrList == null)
            {
                turns--;
				if (turns <= 0)
				{
					Invoke ("GameOver", 0.25f);
				}
				turnsUI.text = "Moves: " + turns.ToString ();
			}
		}
		
		/// <summary>
        /// check at least for 3 tiles can still be moved.
        /// if not suffle tiles randomly (without full animation).
        /// </summary>
        void CheckMovementPossibility()
        {
            List<TileItem> all_tiles = new List<TileItem>();
            foreach (Transform row in this.transform)
            {
                foreach (Transform tile in row)
                {
                    TileItem _ti = tile.gameObject.GetComponent<TileItem>();
                    if (_ti.tile.baseType != TileType.Block && _ti.tile.baseType != TileType.None && _ti.tile.baseType != TileType.Diamond)
                    {
                        all_tiles.Add(_ti);
                    }
                }
            }

            // A move counts as possible when some tile plus its same-type neighbours number at
            // least three, for example the middle tile of three in a line. Multicolor is not
            // treated as a match here. The loop stops at the first such tile.
            List<TileItem> ttemp = new List<TileItem>();
            foreach (TileItem ti in all_tiles)
            {
                if (ti.tile.baseType != TileType.Block && ti.tile.baseType != TileType.None && ti.tile.baseType != TileType.Diamond)
                {
					ttemp.Add(ti);
                    List<TileItem> tnear = ti.GetNearTiles();
                    foreach (TileItem tni in tnear)
                    {
                        if (tni.tile.baseType == ti.tile.baseType)
                        {
                            ttemp.Add(tni);
                        }
                    }

                    if(ttemp.Count >= 3) {
						break;
					} else {
						ttemp.Clear();
					}
                }
            }

			if(ttemp.Count >= 3) {
				// there is still some moves available, then return.
				return;
			}

			StartCoroutine(SuffleTiles(all_tiles));
        }

		/// <summary>
        /// suffle tiles randomly, without full animation
        /// </summary>
        /// <returns>The shuffle routine.</returns>
        /// <param name="grid">The tiles to shuffle.</param>
        IEnumerator SuffleTiles(List<TileItem> grid)
        {
			yield return new WaitForSeconds(0.5f);
			if(!sufflingUI.gameObject.active) {
	            sufflingUI.gameObject.SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}

            // Types are drawn without replacement, so the shuffle keeps the same number of each
            // type and only changes where they sit.
            List<TileType> tilesList = new List<TileType>();
            foreach(TileItem ti in grid)
            {
                tilesList.Add(ti.tile.baseType);
            }

            foreach (TileItem ti in grid)
            {
                int _t = UnityEngine.Random.Range(0, tilesList.Count);
                TileType tt = tilesList[_t];
                Sprite s = GetTileSprite(tt);
                Color c = GetTileColor(tt);

                ti.SetupColor(tt, s, c);
                ti.PlayInsertAnimation();
                tilesList.RemoveAt(_t);
            }
			if(sufflingUI.gameObject.active) {
				yield return new WaitForSeconds(0.85f);
            	sufflingUI.gameObject.SetActive(false);
			}
			
            // Checking again after the shuffle makes it repeat until a move is possible.
            CheckMovementPossibility();
        }

		/// <summary>
		/// Game turns or time is out, so launch GameOver Scene.
		/// </summary>
		void GameOver()
		{
			selectedList.Clear();

			// The counter is read before it is incremented. Once more than ten game overs have
			// been counted, every game over requests the video ad after 0.75 seconds.
			int value = GameInventory.instance.GetInt("InterstitialAdRequestCounter");
			if(AdmobManager.instance && value > 10) {
				Invoke("RequestGameOverVideoAd", 0.75f);
			}
			GameInventory.instance.GiveItem("InterstitialAdRequestCounter", 1);

			// When the quest is already completed, this method does not open the game-over screen.
			if (!QuestManager.instance.completed)
			{
				GameManager.instance.GameOver(turns, time);
			}

			CancelInvoke ("UpdateClock");
		}

		void RequestGameOverVideoAd()
		{
			AdmobManager.instance.ShowVideoAd();
		}

		void DestroyBlockTile(TileItem t)
        {
            // Turns a block or diamond into a random ordinary type of this level.
            // spawnTileTypeList must not be empty for this to work.
            TileType _t = spawnTileTypeList[UnityEngine.Random.Range(0, spawnTileTypeList.Count)];
            Sprite _s = GetTileSprite(_t);
            Color _c = GetTileColor(_t);

            t.SetupColor(_t, _s, _c);
        }

		void DestroyMonster(TileItem t)
        {
            TileType _t = spawnTileTypeList[UnityEngine.Random.Range(0, spawnTileTypeList.Count)];
            Sprite _s = GetTileSprite(_t);
            Color _c = GetTileColor(_t);

            t.SetupColor(_t, _s, _c);
        }

		/// <summary>
        /// Create new tiles on top of empty spaces.
        /// </summary>
        void CreateNewTilesFunc()
        {
            foreach (TileItem ti in createNewTilesCounterList)
            {
				// Each queued tile is reused as the new tile that falls into its row.
				ti.ToggleSelectionAnimation(false);

                TileType _ttr = TileType.None;

				// Once fewer than 10 moves remain and a rewarded video is loaded, the first
				// refilled tile becomes the rewarded tile, before any random roll.
				if (!activeRewardedVideo && turns < 10 && AdmobManager.instance.RewardedVideoIsLoaded())
				{
					_ttr = TileType.RewardedVideoAd;
					activeRewardedVideo = true;
				} else {

				// r is compared against cumulative bands. With diamond 2000, wildcard 3000, bomb
				// 1000 and laser 1000, r = 4000 gives Multicolor, r = 6500 a laser, and r = 8000
				// the timer band up to 9500.
				int r = UnityEngine.Random.Range(0, 100000);
                // If a diamond is already active, a roll inside the diamond band falls through to
                // the next test. Since that test is also true, the roll yields Multicolor.
                if (r < diamondDrop && !activeDiamond)
                {
                    _ttr = TileType.Diamond;
                    activeDiamond = true;
                }
                else if (r < diamondDrop + wildcardDrop)
                {
                    _ttr = TileType.Multicolor;
                }
                else if (r < diamondDrop + wildcardDrop + bombDrop)
                {
                    _ttr = TileType.Bomb;
                }
                else if (r < diamondDrop + wildcardDrop + bombDrop + laserDrop)
                {
                    // A value from 0 to 100 gives a row laser for 0 to 49 and a column laser for
                    // 50 to 100.
                    int r_ = UnityEngine.Random.Range(0, 101);
                    if (r_ < 50)
                    {
                        _ttr = TileType.RowLaser;
                    }
                    else
                    {
                        _ttr = TileType.ColumnLaser;
                    }

                }
                else if (r < diamondDrop + wildcardDrop + bombDrop + laserDrop + timerDrop && !activeTimer)
                {
                    _ttr = TileType.Timer;
					activeTimer = true;
                }else {
                    _ttr = spawnTileTypeList[UnityEngine.Random.Range(0, spawnTileTypeList.Count)];
                }
				}

				Sprite _sspr = GetTileSprite(_ttr);
                Color _cspr = GetTileColor(_ttr);

                // The tile is moved to the first slot of its row and reset to the row origin. The
                // tiles that were above it now sit one slot lower, which makes the column fall,
                // and the tile drops in with its new type.
                Transform _tp = ti.gameObject.transform.parent;
                ti.gameObject.transform.SetParent(null);
                ti.gameObject.transform.SetParent(_tp);

                ti.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                ti.gameObject.transform.SetAsFirstSibling();
                ti.PlayDropAnimation();

                ti.SetupColor(_ttr, _sspr, _cspr);
            }
            createNewTilesCounterList.Clear();

            foreach (Transform _tf in tileRowList)
            {
                foreach (Transform _t in _tf)
                {
                    TileItem _ti = _t.gameObject.transform.GetComponent<TileItem>();
                    // block or None
                    if (_ti.tile.baseType == TileType.Block || _ti.tile.baseType == TileType.None || _ti.tile.baseType == TileType.Diamond)
                    {
                        _t.transform.SetSiblingIndex(_ti.tile.siblingIndex);
					}
                }

                // gridPoint.y is renumbered 1, 2, … by the new sibling order, and the sibling
                // index is stored again. This keeps the above/below tests in DestroyTiles
                // consistent for the next clear.
                int _cr = 1;
                foreach (Transform _t in _tf)
                {
                    TileItem _ti = _t.gameObject.transform.GetComponent<TileItem>();
                    _ti.tile.gridPoint = new Vector2(_ti.tile.gridPoint.x, _cr);
                    _ti.tile.siblingIndex = _t.gameObject.transform.GetSiblingIndex();
					if (dropTileList.Contains(_t) && _ti.tile.baseType != TileType.Block && _ti.tile.baseType != TileType.None && _ti.tile.baseType != TileType.Diamond)
					{
						_ti.PlayInsertAnimation();
					}
                    _cr++;
                }
            }
            tileRowList.Clear();

            CheckMovementPossibility();
        }

		/// <summary>
		/// Clears the selected tiles.
		/// </summary>
		void ClearTiles()
        {
            foreach (TileItem ti in selectedList)
            {
                ti.ToggleSelectionAnimation(false);
            }
            selectedList.Clear();

            hasMulticolor = false;
        }

		/// <summary>
		/// Increases the score.
		/// </summary>
		/// <param name="numberOfTiles">Number of tiles.</param>
        void IncreaseScore(int numberOfTiles)
        {
            // Three tiles or fewer score 5. Each extra tile up to 12 adds 7, so 8 tiles give 5+7*5=40.
            // From 13 tiles on each extra tile adds 12, so 13 tiles give 5+12*10=125.
            int _t = numberOfTiles - 3;

            if (_t <= 0)
            {
                score += 5;
            }
            else if (_t < 10)
            {
                score += 5 + (7 * _t);
            }
            else
            {
                score += 5 + (12 * _t);
            }

            scoreUI.text = "Score: " + score.ToString();
        }

		/// <summary>
		/// Gets the tile sprite.
		/// </summary>
		/// <returns>The tile sprite.</returns>
		/// <param name="tt">The tile type.</param>
		public Sprite GetTileSprite(TileType tt)
		{
			// Returns the image of the first prefab whose TileData has this type, or null when
			// none matches.
			Sprite _sp = null;
			foreach (GameObject _go in allTiles)
			{
				if (_go.GetComponent<TileData>().tile.baseType == tt)
				{
					_sp = _go.GetComponent<TileData>().tile.img;
					break;
				}
			}
			return _sp;
		}

		/// <summary>
        /// Gets the tile glow color.
        /// </summary>
        /// <returns>The tile glow.</returns>
        /// <param name="tt">The tile type.</param>
		public Color GetTileColor(TileType tt)
        {
            // White is returned when no prefab matches the type.
            Color _c = new Color(1, 1, 1, 1);
            foreach (GameObject _go in allTiles)
            {
                if (_go.GetComponent<TileData>().tile.baseType == tt)
                {
                    _c = _go.GetComponent<TileData>().tile.blipColor;
                    break;
                }
            }
            return _c;
        }

		/// <summary>
		/// Use RewardedVideo tile.
		/// </summary>
		/// <param name="p">The position.</param>
		/// <param name="t">The tile object.</param>
		/// <param name="called">Called by whom (other tiles or self).</param>
		public void UsedRewardedVideoSkill(Vector3 p, TileItem t, string called)
		{
			// Used by itself, the tile is cleared as type 3 and costs a move. The ad request and
			// the pause menu are shown either way.
			if (called == "self")
			{
				selectedList.Add(t);
				StartCoroutine(DestroyTiles(3, 0, null));
			}
			GameManager.instance.ShowGoogleRewardedVideoAdRequest();
			GameManager.instance.TogglePausedMenu();
		}

		/// <summary>
		/// Use the Timer tile.
		/// </summary>
		/// <param name="p">The position.</param>
		/// <param name="t">The tile object.</param>
		/// <param name="called">Called by whom (other tiles or self).</param>
		public void UsedTimerSkill(Vector3 p, TileItem t, string called)
		{
			// destroy animation conf
			AudioManager.instance.PlayTimerSound();
			// The effect is placed at the tile's position, and the bonus seconds are added.
			// Clearing activeTimer allows another timer to drop. A remote call only adds time,
			// because the blast that caught the tile already clears it.
			timerAnim.gameObject.transform.position = p;
			timerAnim.SetBool("PlayOnce", true);
			timerBarAnim.SetBool("AddTime", true);
			activeTimer = false;
			AddTime(extraTimeReward);

			if (called == "self")
			{
				selectedList.Add(t);
				StartCoroutine(DestroyTiles(3, 0, null));
			}
		}

		/// <summary>
		/// Use the bomb tile.
		/// </summary>
		/// <param name="p">The position.</param>
		/// <param name="t">The tile object.</param>
		/// <param name="called">Called by whom (other tiles or self).</param>
		public void UsedBombSkill(Vector3 p, TileItem t, string called)
		{
			if(GoogleLeach.instance) {
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_bomber, 1);
			}
			AudioManager.instance.PlayBombSound();
			bombAnim.gameObject.transform.position = p;
			bombAnim.SetBool("PlayOnce", true);
	
			// "self" clears the bomb and every non-None tile in its radius right away and spends a
			// move. "remote" queues the same set as a chained clear 0.2 seconds later that costs
			// no move.
			if (called == "self") 
			{
				selectedList.Add(t);
				List<TileItem> _tlist = t.GetRadiusTiles();
				foreach(TileItem _ti in _tlist) 
				{
					if(_ti.tile.baseType != TileType.None) {
						selectedList.Add(_ti);
					}
				}
				StartCoroutine(DestroyTiles(1, 0, null));	
			} else if (called == "remote") 
			{
				List<TileItem> _tlist = new List<TileItem>();
				_tlist.Add(t);
				
				List<TileItem> _ttlist = t.GetRadiusTiles();
				foreach(TileItem _ti in _ttlist) {
					if(_ti.tile.baseType != TileType.None) {
						_tlist.Add(_ti);
					}					
				}
				StartCoroutine(DestroyTiles(1, 0.2f, _tlist));	
			}
		}

		/// <summary>
        /// Use the row laser tile.
        /// </summary>
        /// <param name="p">The position.</param>
        /// <param name="t">The tile object to destroy (this).</param>
        /// <param name="called">Called by whom (beetween other tiles and themself).</param>
		public void UsedRowLaserSkill(Vector3 p, TileItem t, string called)
		{
			if(GoogleLeach.instance) {
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_laser_addict, 1);
			}
			AudioManager.instance.PlayLaserSound();
            // The row effect is centred on x = 0 at the tile's height. Self and remote behave as
            // for the bomb, using the tile's row.
            laserRowBombAnim.gameObject.transform.position = new Vector3(0, p.y, 0);	
            laserRowBombAnim.SetBool("PlayOnce", true);

            if (called == "self") {
				selectedList.Add(t);
				List<TileItem> _tlist = t.GetRowTiles();
				foreach(TileItem _ti in _tlist) {
					if(_ti.tile.baseType != TileType.None) {
						selectedList.Add(_ti);
					}
				}
				StartCoroutine(DestroyTiles(2, 0, null));	
	        } else if (called == "remote") {
				List<TileItem> _tlist = new List<TileItem>();
				_tlist.Add(t);
				
				List<TileItem> _ttlist = t.GetRowTiles();
				foreach(TileItem _ti in _ttlist) {
					if(_ti.tile.baseType != TileType.None) {
						_tlist.Add(_ti);
					}					
				}
				StartCoroutine(DestroyTiles(2, 0.2f, _tlist));	
			}
        }

		/// <summary>
        /// Use the column laser tile.
        /// </summary>
        /// <param name="p">The position.</param>
        /// <param name="t">The tile object to destroy (this).</param>
        /// <param name="called">Called by whom (beetween other tiles and themself).</param>
		public void UsedColumnLaserSkill(Vector3 p, TileItem t, string called)
		{
			if(GoogleLeach.instance) {
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_laser_addict, 1);
			}
			AudioManager.instance.PlayLaserSound();
            // The column effect is placed at the tile's x position with y = 0. Self and remote
            // behave as for the bomb, using the tile's column.
            laserColumnBombAnim.gameObject.transform.position = new Vector3(p.x, 0, 0);
            laserColumnBombAnim.SetBool("PlayOnce", true);

			if (called == "self") {
				selectedList.Add(t);
				List<TileItem> _tlist = t.GetColumnTiles();
				foreach(TileItem _ti in _tlist) {
					if(_ti.tile.baseType != TileType.None) {
						selectedList.Add(_ti);
					}
				}
				StartCoroutine(DestroyTiles(4, 0, null));	
	        } else if (called == "remote") {
				List<TileItem> _tlist = new List<TileItem>();
				_tlist.Add(t);
				
				List<TileItem> _ttlist = t.GetColumnTiles();
				foreach(TileItem _ti in _ttlist) {
					if(_ti.tile.baseType != TileType.None) {
						_tlist.Add(_ti);
					}					
				}
				StartCoroutine(DestroyTiles(4, 0.2f, _tlist));	
			}

        }

		void CheckCurrencyStatus()
		{
			// Refreshes the diamond display from the inventory balance, replacing the locally
			// counted value.
			collectedDiamonds = GameInventory.instance.GetItemBalance("Diamond_Currency");
			diamondsUI.text = collectedDiamonds.ToString();
		}
}

/*
 * Builds the level-select screen from saved progress. GameData holds one LevelId per played or
 * unlocked level and is stored as JSON under the GameData key of GameInventory. On Start the
 * manager loads it and walks its child buttons in order as levels 1, 2, 3 and so on, setting up
 * each LevelBTN. It then posts the summed score and star count, checks two achievements and calls
 * CheckStars and InitSkills. PlayLevel stores the chosen level and sends the game to the Loading
 * scene.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class LevelId
{
	public int id;
	public int stars;
	public int score;
}

[System.Serializable]
public class GameData
{
	public List<LevelId> levels = new List<LevelId>();
	public int levelProgress;
}

public class LevelManager : MonoBehaviour
{
	public GameData gameData = new GameData();
	
	public Sprite[] stars;
	
	private static LevelManager levelMan_instance;
	
	public static LevelManager instance
	{
		get{return levelMan_instance;}
	}

	void Awake () 
	{
		if(levelMan_instance != null)
		{
			if(levelMan_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			levelMan_instance = this;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		JsonToGameData();
		
		int index_level = 1;
		int lockedLevels = 0;
		
		int lScore = 0;
		
		int lStars = 0;
		
		foreach(Transform level in transform)
		{
			int lvlStars = 0;
			int lvlScore = 0;
			foreach(LevelId l in gameData.levels)
			{
				if(l.id == index_level)
				{
					lvlStars = l.stars;
					lvlScore = l.score;
					break;
				}
			}
			
			Sprite s = null;
			// One star uses stars[0], two use stars[1], and so on. A level with 0 stars gets no
			// sprite.
			if(lvlStars > 0)
			{
				s = stars[lvlStars-1];
			}
			
			lStars += lvlStars;
			
			bool opened = false;
			// Levels up to one past levelProgress are open, so levelProgress 4 opens levels 1 to
			// 5. A level with a saved entry, such as one bought with diamonds, is open as well.
			if(gameData.levelProgress+1 >= index_level)
			{
				opened = true;
			}
			
			if(gameData.levels.Find (i => i.id == index_level) != null)
			{
				opened = true;
			}
			
			bool disableView = false;
			if(opened)
			{
				// Moves the list container itself by 150 units per level. After the loop, the
				// offset follows the highest open level.
				transform.localPosition = new Vector3(0f, index_level * 150, 0f);
			}
			else
			{
				lockedLevels++;
				// Only the first locked level stays visible; every later locked level is hidden.
				if(lockedLevels > 1)
				{
					disableView = true;
				}
			}
			
			lScore += lvlScore;
			level.gameObject.GetComponent<LevelBTN>().SetupLevel(index_level, s, lvlScore, opened, disableView);
			
			index_level++;
		}
		
		if(GoogleLeach.instance)
		{
			GoogleLeach.instance.PostLeaderboard(GPGSIds.leaderboard_overall_score, lScore);
			
			// Both achievement checks require that no level is locked.
			if(lockedLevels == 0)
			{
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_thats_all_folks, 100);
			}
			
			if(lockedLevels == 0 && lStars == 180)
			{
				GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_summer_crush_master, 100);
			}
		}
		
		
		
		// The star total is stored before CheckStars and InitSkills run.
		GameInventory.instance.SetValue("CollectedStars", lStars.ToString());
		
		GameManager.instance.CheckStars();
		SkillsManager.instance.InitSkills();
	}
	
	public void GameDataToJson()
	{
		string json = JsonMapper.ToJson(gameData);
		GameInventory.instance.SetValue("GameData", json);
	}
	
	void JsonToGameData()
	{
		// With no saved key, an empty GameData is written back, so later reads, such as
		// UnlockLevel's, find valid JSON.
		if(GameInventory.instance.HasValue("GameData"))
		{
			string JsonString = GameInventory.instance.GetValue("GameData");
			gameData = JsonMapper.ToObject <GameData> (JsonString);
		}
		else
		{
			gameData = new GameData();
			gameData.levels = new List<LevelId>();
			GameDataToJson();
		}
	}
	
	public void PlayLevel(int level)
	{
		AudioManager.instance.SaveAudioVolumeStatus();
		GameInventory.instance.SetValue("SelectedLevel", level.ToString());
		GameInventory.instance.SetValue("LevelToLoad", "InGame");
		Application.LoadLevel("Loading");
	}
}

/*
 * Drives one button in the level-select list. The LevelManager on the parent calls SetupLevel to
 * show the number, star sprite, score and locked state, and PlayLevel hands the number back to
 * that manager. For a locked level, RequestUnlockLevel opens a MessageManager dialog with this
 * GameObject as the target. The dialog's OK calls UnlockLevel, which spends 30 diamonds, appends
 * the level to the GameData JSON kept in GameInventory and reveals the next sibling button.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LevelBTN : MonoBehaviour
{
	public int level;
	public Text levelUI;
	public Image starsUI;
	public Text scoreUI;
	public bool opened;
	
	public Button unlockBTN;
	
	public void PlayLevel()
	{
		transform.parent.gameObject.GetComponent<LevelManager>().PlayLevel(level);
	}
	
	/// <summary>
	/// Does the same scene hand-off as LevelManager.PlayLevel without going through the parent's
	/// LevelManager.
	/// </summary>
	public void DebugModePlayLevel()
	{
		AudioManager.instance.SaveAudioVolumeStatus();
		
		GameInventory.instance.SetValue("SelectedLevel", level.ToString());
		GameInventory.instance.SetValue("LevelToLoad", "InGame");
		Application.LoadLevel("Loading");
	}
	
	public void SetupLevel(int lvl, Sprite s, int score, bool o, bool disableView)
	{
		level = lvl;
		levelUI.text = level.ToString();
		starsUI.sprite = s;
		
		// Alpha 0 hides the image when there is no star sprite, as for a level with 0 stars.
		if(s == null)
		{
			starsUI.color = new Color (1f, 1f, 1f, 0f);
		}
		else
		{
			starsUI.color = new Color (1f, 1f, 1f, 1f);
		}
		
		// A score of 0 leaves the score text as it was set in the scene.
		if(score > 0)
		{
			scoreUI.text = "<size=16>Score</size>\n" + score.ToString();
		}
		
		if(o)
		{
			unlockBTN.gameObject.SetActive(false);
			GetComponent<Button>().interactable = true;
		}
		else
		{
			unlockBTN.interactable = true;
			GetComponent<Button>().interactable = false;
		}
		
		if(disableView)
		{
			gameObject.SetActive(false);
		}
	}
	
	public void RequestUnlockLevel()
	{
		if(GameInventory.instance.GetItemBalance("Diamond_Currency") >= 30)
		{
			MessageManager.instance.ShowMessage("UnlockLevel", gameObject);
		}
		else
		{
			MessageManager.instance.ShowMessage("NotEnoughDiamonds", gameObject);
		}
	}
	
	public void UnlockLevel()
	{
		// The balance is checked again on confirm. With fewer than 30 diamonds, nothing happens
		// and no message is shown.
		if(GameInventory.instance.GetItemBalance("Diamond_Currency") >= 30)
		{
			GameInventory.instance.TakeItem("Diamond_Currency", 30);
			
			GameManager.instance.CheckDiamonds();
			
			try
			{
				if (GoogleAnalyticsV4.instance)
				{
					GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
					                                    .SetEventCategory("Unlock Level")
					                                    .SetEventAction("Level: "+level));
				}
			} 
			catch (System.Exception e)
			{
				print("GoogleAnalyticsV4 error: "+e);
			}
			
			string JsonString = GameInventory.instance.GetValue("GameData");
			GameData gameData = JsonMapper.ToObject<GameData> (JsonString);
			
			LevelId newLevel = new LevelId();
			newLevel.id = level;
			newLevel.stars = 0;
			newLevel.score = 0;
			
			// A saved entry for this id keeps its stars and score. Only a new id is added, with 0
			// stars and 0 score.
			if(gameData.levels.Find(i => i.id == newLevel.id) == null)
			{
				gameData.levels.Add (newLevel);
				
				string json = JsonMapper.ToJson(gameData);
				GameInventory.instance.SetValue("GameData", json);
				
				SetupLevel(level, null, 0, true, false);
				
				// The next sibling is the next level's button, since LevelManager numbers children
				// in order. SetupLevel may have hidden it through disableView, so activating it
				// keeps one locked level visible after this one.
				int myIndex = transform.GetSiblingIndex();
				if(myIndex+1 < transform.parent.childCount && transform.parent.GetChild(myIndex+1) != null)
				{
					transform.parent.GetChild(myIndex+1).gameObject.SetActive(true);
				}
			}
			
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One per scene: the menu's balances and services icon, the in-game panels, and the requests that open the
/// messages for quitting, resetting and the tutorial.
/// </summary>
public class GameManager : MonoBehaviour
{
	public Text diamondsUI;
	public Text starsUI;
	public GameObject googleServicesIcon;
	
	public GameObject pausePanel;
	public GameObject tutorialPanel;
	public GameObject levelCompletePanel;
	public GameObject gameOverPanel;
	public Text gameOverUI;
	
	private static GameManager gm_instance;
	
	public static GameManager instance
	{
		get{return gm_instance;}
	}
	
	/// <summary>
	/// Keeps the first instance; any later copy destroys its own GameObject.
	/// </summary>
	void Awake ()
	{
		if(gm_instance != null)
		{
			if(gm_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			gm_instance = this;
		}
	}
	
	// Only the menu has the balances and the services icon.
	void Start ()
	{
		if(diamondsUI != null)
		{
			CheckDiamonds();
		}
		if(googleServicesIcon != null && GoogleLeach.instance)
		{
			ShowGoogleServicesStateIcon(GoogleLeach.instance.loggedIn);
		}
	}
	
	public void CheckDiamonds()
	{
		diamondsUI.text = GameInventory.instance.GetItemBalance("Diamond_Currency").ToString();
	}
	
	public void CheckStars()
	{
		starsUI.text = GameInventory.instance.GetItemBalance("CollectedStars").ToString();
	}
	
	public void ShowGoogleServicesStateIcon(bool signedIn)
	{
		googleServicesIcon.SetActive(signedIn);
	}
	
	public void ShowGoogleRewardedVideoAdRequest()
	{
		MessageManager.instance.ShowMessage("ShowRewardedVideoTileAdRequest", gameObject);
	}
	
	/// <summary>
	/// With no video loaded the request message just closes.
	/// </summary>
	public void ShowGoogleRewardedVideoAd()
	{
		if(AdmobManager.instance.RewardedVideoIsLoaded())
		{
			AdmobManager.instance.ShowRewardedVideoAd();
		}
		else
		{
			MessageManager.instance.CancelSelected();
		}
	}
	
	/// <summary>
	/// The clock runs only while GridManager is interactable, so the pause panel stops it.
	/// </summary>
	public void TogglePausedMenu()
	{
		pausePanel.SetActive(!pausePanel.activeSelf);
		GridManager.instance.interactable = !pausePanel.activeSelf;
	}
	
	public void ToggleTutorial(bool show)
	{
		tutorialPanel.SetActive(show);
		
		if(show && GoogleLeach.instance)
		{
			GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_tutorial, 100);
		}
	}
	
	public void RequestQuitGame()
	{
		MessageManager.instance.ShowMessage("QuitGame", gameObject);
	}
	
	public void RequestResetGameProgress()
	{
		MessageManager.instance.ShowMessage("ResetGameProgress", gameObject);
	}
	
	public void RequestOpenTutorialLevel()
	{
		MessageManager.instance.ShowMessage("OpenTutorialLevel", gameObject);
	}
	
	/// <summary>
	/// Erases the saved progress, the balances and every skill's data, then opens the menu again.
	/// </summary>
	public void ResetAllGameData()
	{
		GameInventory.instance.DeleteValue("GameData");
		GameInventory.instance.DeleteValue("Diamond_Currency");
		GameInventory.instance.DeleteValue("CollectedStars");
		SkillsManager.instance.DeleteAllSkillData();
		
		MessageManager.instance.CancelSelected();
		Application.LoadLevel("Main");
	}
	
	/// <summary>
	/// CalculateScore has already filled the panel's score, best score and stars.
	/// </summary>
	public void LevelCompleted()
	{
		GridManager.instance.interactable = false;
		levelCompletePanel.SetActive(true);
	}
	
	public void GameOver(int turns, float time)
	{
		GridManager.instance.interactable = false;
		
		if(turns <= 0)
		{
			gameOverUI.text = "No more moves!";
		}
		else
		{
			gameOverUI.text = "Time is up!";
		}
		gameOverPanel.SetActive(true);
		
		if(GoogleLeach.instance)
		{
			GoogleLeach.instance.CheckAchievement(GPGSIds.achievement_stubborn, 1);
		}
	}
}

/*
 * Shows one confirmation dialog for the whole game. ShowMessage records a message id and the
 * GameObject that asked, fills in the text and shows OK and Cancel as that id needs. OkSelected
 * then switches on the same id to call a component on that GameObject. Only one request is held at
 * a time, so a second ShowMessage before the first is answered replaces its target and id. The
 * dialog is shown and hidden through an Animator bool together with the canvas flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour
{
	public Text msg;
	public GameObject okBTN;
	public GameObject cancelBTN;
	
	public Canvas messangerCanvas;
	private Animator anim;
	
	private GameObject current_target;
	private string current_id;
	
	private string unlocklevel_ID = string.Empty;
	
	#region Single Instance
	private static MessageManager mm_instance;
	
	public static MessageManager instance
	{
		get{return mm_instance;}
	}
	
	public void Awake()
	{
		// Keeps it alive when moving on to another level.
		DontDestroyOnLoad(gameObject);
		
		if(mm_instance != null)
		{
			if(mm_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			mm_instance = this;
		}
	}
	#endregion Single Instance
	
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator>();
	}
	
	public void ShowMessage(string id, GameObject t)
	{
		current_target = t;
		current_id = id;
		
		EnableCanvas();
		
		string m = string.Empty;
		
		// An unknown id leaves the text empty and the buttons as the previous message set them.
		switch(id)
		{
		case "ShowRewardedVideoTileAdRequest":
			m = "Watch a short video and get 5 moves!";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "RewardedVideoTileAdReward":
			m = "You gained <color=#00E4DBFF>5</color> moves!";
			okBTN.SetActive(true);
			cancelBTN.SetActive(false);
			break;
		case "OpenTutorialLevel":
			m = "Enter the tutorial level?";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "UpgradeSkill":
			m = "Upgrade item?";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "UpgradeSkillFailed":
			m = "Not enough resources...";
			okBTN.SetActive(true);
			cancelBTN.SetActive(false);
			break;
		case "UpgradeSkillMax":
			m = "Max level reached!";
			okBTN.SetActive(true);
			cancelBTN.SetActive(false);
			break;
		case "UnlockLevel":
			m = "Unlock this level for <color=#CA3548FF>30</color> diamonds?";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "ShowVideoAd":
			m = "Watch a short video and get <color=#CA3548FF>10</color> diamonds.";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "VideoReward":
			m = "You gained <color=#CA3548FF>10</color> diamonds!";
			okBTN.SetActive(true);
			cancelBTN.SetActive(false);
			break;
		case "NotEnoughDiamonds":
			m = "Not enough diamonds!\nYou need <color=#CA3548FF>30</color> diamonds to unlock the level.";
			okBTN.SetActive(true);
			cancelBTN.SetActive(false);
			break;
		case "QuitGame":
			m = "Quit game?";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		case "ResetGameProgress":
			m = "Reset game?\n<color=#FB0909FF>All progress will be erased.\nYou will start with 0 diamonds.</color>";
			okBTN.SetActive(true);
			cancelBTN.SetActive(true);
			break;
		}
		
		msg.text = m;
	}
	
	public void OkSelected()
	{
		// Each case expects current_target to carry the component it calls. For example,
		// UnlockLevel needs a LevelBTN on the GameObject passed to ShowMessage.
		switch(current_id)
		{
		// No DisableCanvas follows here or in ShowVideoAd, QuitGame and ResetGameProgress, so the
		// dialog stays up after OK.
		case "ShowRewardedVideoTileAdRequest":
			current_target.GetComponent<GameManager>().ShowGoogleRewardedVideoAd();
			break;
		case "RewardedVideoTileAdReward":
			StartCoroutine(DisableCanvas());
			break;
		case "OpenTutorialLevel":
			current_target.GetComponent<GameManager>().ToggleTutorial(true);
			StartCoroutine(DisableCanvas());
			break;
		case "UpgradeSkill":
			current_target.GetComponent<Skill>().UpgradeSkill();
			StartCoroutine(DisableCanvas());
			break;
		case "UpgradeSkillFailed":
			StartCoroutine(DisableCanvas());
			break;
		case "UpgradeSkillMax":
			StartCoroutine(DisableCanvas());
			break;
		case "UnlockLevel":
			current_target.GetComponent<LevelBTN>().UnlockLevel();
			StartCoroutine(DisableCanvas());
			break;
		case "ShowVideoAd":
			current_target.GetComponent<UnityAdsManager>().ShowRewardedAd();
			break;
		case "VideoReward":
			StartCoroutine(DisableCanvas());
			break;
		case "NotEnoughDiamonds":
			StartCoroutine(DisableCanvas());
			break;
		case "QuitGame":
			Application.Quit();
			break;
		case "ResetGameProgress":
			current_target.GetComponent<GameManager>().ResetAllGameData();
			break;
		}
	}
	
	/// <summary>
	/// Cancel closes the dialog for every id and calls nothing on the target.
	/// </summary>
	public void CancelSelected()
	{
		StartCoroutine(DisableCanvas());
	}
	
	void EnableCanvas()
	{
		anim.SetBool("Enabled", true);
		messangerCanvas.enabled = true;
	}
	
	/// <summary>
	/// Clears the Animator bool, then waits 0.8 seconds before turning the canvas off, giving the
	/// closing animation that long to play.
	/// </summary>
	IEnumerator DisableCanvas()
	{
		anim.SetBool("Enabled", false);
		yield return new WaitForSeconds(0.8f);
		messangerCanvas.enabled = false;
	}
}

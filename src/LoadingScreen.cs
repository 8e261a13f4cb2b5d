/*
 * Loads the next scene in the background while a bar fills by 0.015 every 0.05 seconds after a 0.2
 * second delay. Activation waits until the bar is full, about 3.5 seconds in, however quickly the
 * load finishes. The target is Main for the intro, or otherwise the name stored under LevelToLoad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	public Image loadingBar;
	
	private AsyncOperation async;
	
	private bool barIsFull;
	
	public bool isIntro;
	
	// Use this for initialization
	void Start ()
	{
		string lvl = string.Empty;
		
		if(isIntro)
		{
			lvl = "Main";
		}
		else
		{
			lvl = GameInventory.instance.GetValue("LevelToLoad");
		}
		
		LoadALevel(lvl);
	}
	
	void LoadALevel(string levelName)
	{
		async = Application.LoadLevelAsync(levelName);
		async.allowSceneActivation = false;
		
		InvokeRepeating("UpdateLoadingBar",0.2f,0.05f);
		
		Load();
	}
	
	IEnumerator Load()
	{
		yield return async;
	}
	
	void UpdateLoadingBar()
	{
		loadingBar.fillAmount += 0.015f;
		
		// barIsFull makes activation happen once while the repeating call keeps running.
		if(loadingBar.fillAmount >= 1f && !barIsFull)
		{
			barIsFull = true;
			async.allowSceneActivation = true;
		}
	}
}

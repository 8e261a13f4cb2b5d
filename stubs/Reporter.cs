// Stand-in for the Reporter asset, the in-game log viewer: each draw writes the log messages it has not shown yet.
using System;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	int shown;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void OnGUIDraw()
	{
		for(; shown < Debug.messages.Count; shown++)
		{
			Console.WriteLine("log: " + Debug.messages[shown].Replace("\n", "\n     "));
		}
	}
}

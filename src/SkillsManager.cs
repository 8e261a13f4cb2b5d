/*
 * Single-instance holder whose child objects each carry a Skill; it redraws or deletes the saved
 * state of all of them. A second instance destroys its own GameObject in Awake, and instance keeps
 * returning the first.
 */
using UnityEngine;

public class SkillsManager : MonoBehaviour {

	private static SkillsManager sm_instance;
	// Use this for initialization
	void Awake()
	{ 
		if(sm_instance != null)
		{
			// if its already created BOOM in it!
			if(sm_instance != this)
			{
				Destroy(gameObject);
			}
			return;
				
		}
		sm_instance = this;
	}

	public static SkillsManager instance 
	{
		get 
		{
			return sm_instance;
		}
	}

	void Start () 
	{
	}

	public void InitSkills()
	{
		foreach(Transform child in transform)
		{
			StartCoroutine(child.GetComponent<Skill>().DisplaySkillState());
		}
	}

	public void DeleteAllSkillData()
	{
		foreach(Transform child in transform)
		{
			child.GetComponent<Skill>().DeleteSkillData();
		}
	}
}

/*
 * Defines the quest and level data saved by the level designer and tracks quests during play.
 * InitQuests clears every child QuestItem, gives each quest the first free slot and hides unused
 * slots. AddQuestItem passes collected tiles to the matching slot. Once the count of completed,
 * assigned slots equals the number of quests, it ends the level a single time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Quest
{
	public TileType type;
	public int quantity;
}

[System.Serializable]
public class LevelData
{
	public List<TileType> grid = new List<TileType>();
	public List<Quest> quests = new List<Quest>();
	public int turns;
	public int time;
}

public class QuestManager : MonoBehaviour
{
	public bool completed;
	
	private int questNumber;
	
	#region Single Instance
	private static QuestManager questMan_instance;
	
	public static QuestManager instance
	{
		get{return questMan_instance;}
	}
	
	void Awake ()
	{
		if(questMan_instance != null)
		{
			if(questMan_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			questMan_instance = this;
		}
	}
	#endregion Single Instance
	
	public void InitQuests(List<Quest> ql)
	{
		foreach(Transform q in transform)
		{
			q.gameObject.SetActive(true);
			completed = false;
			q.gameObject.GetComponent<QuestItem>().ClearQuest();
		}
		
		// questNumber is the count that AddQuestItem compares completed slots against.
		questNumber = ql.Count;
		foreach (Quest quest in ql)
		{
			foreach(Transform t in transform)
			{
				if(!t.gameObject.GetComponent<QuestItem>().assigned)
				{
					t.gameObject.GetComponent<QuestItem>().SetupQuest(quest);
					break;
				}
			}
		}
		
		foreach(Transform t in transform)
		{
			if(!t.gameObject.GetComponent<QuestItem>().assigned)
			{
				t.gameObject.SetActive(false);
			}
		}
	}
	
	public void AddQuestItem(int num, TileType tt)
	{
		foreach(Transform t in transform)
		{
			// Only the first slot with this type is credited.
			if(t.gameObject.GetComponent<QuestItem>().quest.type == tt)
			{
				t.gameObject.GetComponent<QuestItem>().AddCollected(num);
				break;
			}
		}
		
		int n = 0;
		foreach(Transform t in transform)
		{
			if(t.gameObject.GetComponent<QuestItem>().assigned && t.gameObject.GetComponent<QuestItem>().completed)
			{
				n++;
			}
		}
		
		// completed stops the level-end steps from running twice. InitQuests resets it for the
		// next level.
		if(questNumber == n && !completed)
		{
			completed = true;
			GridManager.instance.AddTime(-2f);
			AudioManager.instance.PlayLevelCompleteSound();
			GridManager.instance.CalculateScore(true);
			GameManager.instance.LevelCompleted();
		}
	}
}

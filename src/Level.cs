/*
 * Attaches one level's grid, quests, turns and time to a GameObject.
 */
using UnityEngine;

public class Level : MonoBehaviour{
	public LevelData level = new LevelData();
}

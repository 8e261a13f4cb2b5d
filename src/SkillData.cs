/*
 * Serializable record of one skill level, listed in Skill.levelsData and stored as JSON.
 */
using UnityEngine;
[System.Serializable]
public class SkillData  {
	
	public int vId;
	public int  level;
	public int upgradeCostDiamonds;
	public int needStars;
	public float  statIncrease;
	
}

/*
 * Displays and upgrades one skill whose per-level cost, star requirement and stat come from the
 * levelsData list. The current level is kept in GameInventory as a JSON string under the SkillId
 * name. ShowSkillState reads it, fills the texts and caches cost and stars. RequestUpgrade and
 * UpgradeSkill check against those cached values, so ShowSkillState must have run first. After an
 * upgrade, UpgradeSkill saves and asks SkillsManager to redraw every skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using LitJson;

/// <summary>
/// Each name, through ToString, is also the GameInventory key under which that skill's SkillData
/// JSON is stored, for example "Bomb_Upgradable".
/// </summary>
public enum SkillId { Bomb_Upgradable, Laser_Upgradable, Timer_Upgradable, Diamond_Upgradable, Wildcard_Upgradable }

public class Skill : MonoBehaviour {

	public SkillId id;

	public string skillName;
	public string skillDescription;

	/// <summary>
	/// The level must match a SkillData.level entry in levelsData, because ShowSkillState looks
	/// entries up by level number.
	/// </summary>
	public int skillLevel = 1;
	private int upgradeCostDiamonds = 1;
	private int needStars = 1;
	private float statIncrease;
	
	public Text skillDescriptionUI;
	public Text skillLevelUI;
	public Text upgradeCostDiamondsUI;
	public Text needStarsUI;
	public Text statIncreaseUI;
	public Text maxLevelUI;

	public GameObject upgradeCostsGO;
	public GameObject updaterGO;

	/// <summary>
	/// Compared with the saved vId in ShowSkillState; when the two differ, the stored state is
	/// rewritten with the current values.
	/// </summary>
	[Header("Upgreadable Object Version Id", order = 100)]
	public int vId;
	
	[Space(5), Header("Upgreadable Levels - SkillData", order = 200)]
	public List<SkillData> levelsData = new List<SkillData>();
	
	// Use this for saving in Player's Inventory
	public void SaveSkillState()
	{
		// define who is our Upgreadable
		SkillData sk = new SkillData ();
		
		// Setup all needecd Data
		sk.vId = vId;
		// Cost, stars and stat are the values cached by the last ShowSkillState or UpgradeSkill,
		// not read again from levelsData.
		sk.level = skillLevel;
		sk.upgradeCostDiamonds = upgradeCostDiamonds;
		sk.needStars = needStars;
		sk.statIncrease = statIncrease;
		
		// Convert to Json
		string skillStateInJson = JsonMapper.ToJson (sk);

		// Save it in player Inventory per scene
		GameInventory.instance.SetValue ( id.ToString(),skillStateInJson);
	}
	
	public void DeleteSkillData()
	{
		// Removes only this skill's key, so the next ShowSkillState falls back to level 1 and
		// saves again.
		GameInventory.instance.DeleteValue ( id.ToString());
	}

	/// <summary>
	/// Shows updaterGO for 0.65 seconds, then refreshes and hides it. SkillsManager.InitSkills
	/// starts this as a coroutine for each skill.
	/// </summary>
	public IEnumerator DisplaySkillState()
	{
		updaterGO.SetActive (true);

		yield return new WaitForSeconds (0.65f);
		ShowSkillState ();

		updaterGO.SetActive (false);
	}

	public void ShowSkillState()
	{
		// Stays a default SkillData when nothing is stored; the final check still saves in that
		// case because HasValue is false.
		SkillData savedData = new SkillData ();
		// if we already have this data in our inventory
		if (GameInventory.instance.HasValue (id.ToString())) 
		{
			// take whole JSon by name
			string skillFromJsonString = GameInventory.instance.GetValue (id.ToString());
			// convert it to lvlData
			savedData = JsonMapper.ToObject<SkillData> (skillFromJsonString);
			// take Level form there
			skillLevel = savedData.level;
		} 
		// else if this is init get 
		else
		{
			skillLevel = 1;
		}
		// update all texts with init data
		skillDescriptionUI.text = skillDescription;
		skillLevelUI.text = "Lv."+skillLevel.ToString ();

		int diamondsCount = GameInventory.instance.GetItemBalance("Diamond_Currency");
		int starsCount = GameInventory.instance.GetItemBalance("CollectedStars");


		// levelsData must hold an entry for the current level, since Find returns null otherwise
		// and reading a field from null throws.
		int cost = levelsData.Find (sk => sk.level == skillLevel).upgradeCostDiamonds ;
		upgradeCostDiamonds = cost;
		if(cost <= diamondsCount)
		{
			upgradeCostDiamondsUI.text = upgradeCostDiamonds.ToString ();
		}
		else
		{
			// An unaffordable cost is wrapped in a rich-text color tag so the Text renders it
			// differently from an affordable one.
			upgradeCostDiamondsUI.text = "<color=#FF4545FF>"+upgradeCostDiamonds.ToString ()+"</color>";
		}

		needStars = levelsData.Find (sk => sk.level == skillLevel).needStars;
		if(needStars <= starsCount)
		{
			needStarsUI.text = needStars.ToString ();
		}
		else
		{
			needStarsUI.text = "<color=#FF4545FF>"+needStars.ToString ()+"</color>";
		}
		statIncrease = levelsData.Find (sk => sk.level == skillLevel).statIncrease;
		
		float nextStat = 0;
		
		// The last level is the one with no level+1 entry. For it, nextStat stays 0, the cost
		// panel is hidden and "Max level" is shown. Example: with entries 1 to 3 and skillLevel 3,
		// nothing is found for 4.
		if (levelsData.Find (sk => sk.level == (skillLevel + 1)) != null) 
		{
			nextStat = levelsData.Find (sk => sk.level == (skillLevel+1)).statIncrease ;
		} 
		else
		{
			upgradeCostsGO.SetActive(false);
			maxLevelUI.text = "Max level";
		}

		switch(id)
		{
			case SkillId.Bomb_Upgradable:
			case SkillId.Laser_Upgradable:
			case SkillId.Diamond_Upgradable:
			case SkillId.Wildcard_Upgradable:
			// Drop-rate skills show the stat as a percent, with the next level's value appended
			// when one exists.
			statIncreaseUI.text = "Drop rate: "+statIncrease + "%";

			if(nextStat > 0)
			{
				statIncreaseUI.text = "Drop rate: "+statIncrease +"% - Next: "+nextStat+"%";
			}
			else
			{
				statIncreaseUI.text = "Drop rate: "+statIncrease + "%";
			}
		break;

			// The timer text always ends up in seconds, because one of the two branches below
			// replaces this first assignment.
			case SkillId.Timer_Upgradable:
			statIncreaseUI.text = "Extra time: "+statIncrease + "%";
			
			if(nextStat > 0)
			{
				statIncreaseUI.text = "Extra Time: "+statIncrease +"sec - Next: "+nextStat+"sec";
			}
			else
			{
				statIncreaseUI.text = "Extra Time: "+statIncrease + "sec";
			}
		break;
		}
		// if  we not have data - save it
		if(!GameInventory.instance.HasValue (id.ToString()) || vId != savedData.vId)
		{
			// Runs when nothing is stored yet or when the stored vId differs from this
			// component's.
			SaveSkillState();
		}
	}
	
	public void RequestUpgrade()
	{
		// A level below the entry count means another level exists. With three entries, level 3
		// leads to UpgradeSkillMax. This relies on levels being numbered 1 to Count.
		if (skillLevel < levelsData.Count) 
		{
			int diamondsCount = GameInventory.instance.GetItemBalance("Diamond_Currency");
			int starsCount = GameInventory.instance.GetItemBalance("CollectedStars");

			if(diamondsCount >= upgradeCostDiamonds && starsCount >= needStars)
			{
				MessageManager.instance.ShowMessage ("UpgradeSkill", gameObject);
			}
			else
			{
				MessageManager.instance.ShowMessage ("UpgradeSkillFailed", gameObject);
			}
		} 
		else
		{
			MessageManager.instance.ShowMessage ("UpgradeSkillMax", gameObject);
		}
	}
	public void UpgradeSkill()
	{
		// Checks the same limits as RequestUpgrade again, because the balances can change between
		// the request and this call.
		if (skillLevel < levelsData.Count) 
		{
			int diamondsCount = GameInventory.instance.GetItemBalance("Diamond_Currency");
			int starsCount = GameInventory.instance.GetItemBalance("CollectedStars");
			if(diamondsCount >= upgradeCostDiamonds && starsCount >= needStars)
			{
				// Only diamonds are deducted. Stars act as a threshold and are left unchanged.
				GameInventory.instance.TakeItem("Diamond_Currency",upgradeCostDiamonds);
				skillLevel++;
				statIncrease = levelsData.Find (sk => sk.level == skillLevel).statIncrease;
				SaveSkillState();
				// Redraws every skill, this one included, which also refreshes the cached cost and
				// stars for the new level.
				SkillsManager.instance.InitSkills();

				GameManager.instance.CheckDiamonds();

				// log event
				try
				{
					// The upgrade is already saved at this point; analytics runs inside try/catch,
					// so a failure is only printed.
					if (GoogleAnalyticsV4.instance)
					{
						GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder().
						                                    SetEventCategory("Upgrade").
						                                    SetEventAction(skillName).SetEventValue(skillLevel));
					}
					else
					{
						print ("GoogleAnalyticsV4 Not Found...");
					}
				}
				catch(System.Exception exception)
				{
					print ("GoogleAnalyticsV4 error: "+exception);
				}
			}
		}
	}
}

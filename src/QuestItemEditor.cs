/*
 * Edits one quest slot in the level designer. Its type comes from the tile type currently chosen
 * in LevelCreator and its quantity from an input field. LevelCreator saves slots with a positive
 * quantity and loads quests into empty ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItemEditor : MonoBehaviour
{
	public Quest quest;

	public Image imgUI;
	public InputField quantityUI;
	
	public void InitQuestType()
	{
		quest.type = LevelCreator.instance.selectedType;
		imgUI.sprite = LevelCreator.instance.GetTileSprite(quest.type);
	}
	
	public void InitQuestValue()
	{
		// An empty field counts as quantity 0, which leaves the slot out of a save.
		if(quantityUI.text != string.Empty)
		{
			quest.quantity = int.Parse(quantityUI.text);
		}
		else
		{
			quest.quantity = 0;
		}
	}
	
	public void LoadQuest(Quest q)
	{
		quest.quantity = q.quantity;
		quest.type = q.type;
		
		imgUI.sprite = LevelCreator.instance.GetTileSprite(quest.type);
		quantityUI.text = quest.quantity.ToString();
	}
	
	public void ClearQuest()
	{
		quest.quantity = 0;
		quest.type = TileType.None;
		
		imgUI.sprite = LevelCreator.instance.GetTileSprite(quest.type);
		quantityUI.text = string.Empty;
	}
}

/*
 * Shows one quest slot during play. SetupQuest copies a quest's type and quantity and marks the
 * slot assigned. AddCollected counts down what is left and, once the target is reached, marks the
 * slot completed, adds 2 seconds through GridManager and plays the completion sound once.
 * ClearQuest resets the slot for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
	public Quest quest;
	
	public Text questUI;
	public Image imgUI;
	
	public int collected;
	
	public bool completed;
	
	public bool assigned;
	
	private Animator anim;
	
	public GameObject questCompleteUI;
	public GameObject questTickUI;

	void Start ()
	{
		anim = GetComponent<Animator>();
	}
	
	public void SetupQuest(Quest q)
	{
		quest.type = q.type;
		quest.quantity = q.quantity;
		
		questUI.text = quest.quantity.ToString();
		imgUI.sprite = GridManager.instance.GetTileSprite(quest.type);
		
		assigned = true;
	}
	
	public void ClearQuest()
	{
		quest.type = TileType.None;
		quest.quantity = 0;
		
		questUI.text = string.Empty;
		imgUI.sprite = null;
		assigned = false;
		completed = false;
		
		collected = 0;
		
		anim.SetBool("Completed", false);
		anim.SetBool("Add", false);
		
		questCompleteUI.SetActive(false);
		questTickUI.SetActive(false);
	}
	
	public void AddCollected(int n)
	{
		if(collected < quest.quantity)
		{
			anim.SetBool("Add", true);
		}
		
		collected += n;
		
		// r is what is left: quantity 10 with 12 collected gives -2, which is clamped to 0 and
		// shown as empty text.
		int r = quest.quantity - collected;
		
		if(r <= 0)
		{
			r = 0;
			questUI.text = string.Empty;
		}
		else
		{
			questUI.text = r.ToString();
		}
		
		// completed makes the reward run once; later calls still add to collected.
		if(!completed && collected >= quest.quantity)
		{
			completed = true;
			GridManager.instance.AddTime(2f);
			anim.SetBool("Completed", true);
			AudioManager.instance.PlayQuestCompleteSound();
		}
	}
	
	public void AnimatorResetAddBool()
	{
		anim.SetBool("Add", false);
	}
}

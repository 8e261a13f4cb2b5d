/*
 * Drives one grid cell: its Tile data, its sprite Image, its animator flags and the lookup of
 * neighbouring cells. The layout is read from the scene hierarchy. A cell's parent is its column,
 * and that column's parent holds the columns in order. gridPoint is 1-based, so row y is child y-1
 * of a column. The neighbour methods rebuild nearList on every call and return it. SetupColor and
 * InitTile need Start to have cached the child Image first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TileItem : MonoBehaviour {

	public Tile tile;

	/// <summary>
	/// Image of the first child, cached in Start; it stays null if the cell has no children.
	/// </summary>
	private Image tileImg;
	private bool selected;
	private Animator anim;
	public Animator blip_anim;


	/// <summary>
	/// Replaced by a new list on every neighbour query, so a list returned earlier is not altered
	/// by a later call.
	/// </summary>
	public List<TileItem> nearList = new List<TileItem>();
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		if(transform.childCount > 0)
		{
			tileImg = transform.GetChild(0).GetComponent<Image>();
		}
	
	}

	public void ClearAnimationState()
	{
		selected = false;
		anim.SetBool("Selected",false);
	}

	public void SetupColor(TileType tt ,Sprite s,Color c)
	{
		tile.baseType = tt;
		tile.img = s;
		tileImg.sprite = s;
		tile.blipColor = c;
		// Empty cells are hidden, except while the loaded scene is named LevelCreator, where their
		// image stays as it was.
		if(tile.baseType == TileType.None)
		{
			if(Application.loadedLevelName != "LevelCreator")
			{
				tileImg.enabled = false;   
			}
		}
		else
		{
			tileImg.enabled = true;
		}
	}

	public void InitTile(TileItem ti)
	{
		// Copies type, sprite and blip color only; gridPoint and siblingIndex keep this cell's own
		// position.
		this.tile.baseType = ti.tile.baseType;
		this.tile.img = ti.tile.img;
		this.tileImg.sprite = ti.tileImg.sprite;
		this.tile.blipColor = ti.tile.blipColor;
	}

	public List<TileItem> GetRowTiles()
	{
		nearList = new List<TileItem>();

		// Takes row y from each of columns 0 to 7, so the grid needs eight columns. The list
		// includes this cell itself.
		TileItem t1 = transform.parent.parent.GetChild(0).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t1);
		
		TileItem t2 = transform.parent.parent.GetChild(1).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t2);
		
		TileItem t3 = transform.parent.parent.GetChild(2).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t3);
		
		TileItem t4 = transform.parent.parent.GetChild(3).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t4);
		
		TileItem t5 = transform.parent.parent.GetChild(4).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t5);
		
		TileItem t6 = transform.parent.parent.GetChild(5).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t6);
		
		TileItem t7 = transform.parent.parent.GetChild(6).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t7);
		
		TileItem t8 = transform.parent.parent.GetChild(7).GetChild((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem>();
		nearList.Add(t8);

		return nearList;
	}

	public List<TileItem> GetColumnTiles()
	{
		nearList = new List<TileItem >();

		// Children 0 to 7 of this cell's own column, this cell included.
		TileItem t1 = transform.parent.GetChild(0).gameObject.GetComponent<TileItem>();
		nearList.Add(t1);

		TileItem t2 = transform.parent.GetChild(1).gameObject.GetComponent<TileItem>();
		nearList.Add(t2);

		TileItem t3 = transform.parent.GetChild(2).gameObject.GetComponent<TileItem>();
		nearList.Add(t3);

		TileItem t4 = transform.parent.GetChild(3).gameObject.GetComponent<TileItem>();
		nearList.Add(t4);

		TileItem t5 = transform.parent.GetChild(4).gameObject.GetComponent<TileItem>();
		nearList.Add(t5);

		TileItem t6 = transform.parent.GetChild(5).gameObject.GetComponent<TileItem>();
		nearList.Add(t6);

		TileItem t7 = transform.parent.GetChild(6).gameObject.GetComponent<TileItem>();
		nearList.Add(t7);

		TileItem t8 = transform.parent.GetChild(7).gameObject.GetComponent<TileItem>();
		nearList.Add(t8);

		return nearList;
	}

	
	/// <summary>
	/// Collects up to eight surrounding cells, diagonals included, and skips those past column 1 or
	/// 8 and row 1 or 8. columnNumber serves as a 1-based index: columnNumber-2 is the left column
	/// and columnNumber is the right. Example: a cell at (1,1) has no left column and no row above,
	/// so it gets the cell to its right, the cell to its lower right and the cell below it, three
	/// in all.
	/// </summary>
	public List<TileItem> GetRadiusTiles()
	{
		nearList = new List<TileItem>();

		if (tile.gridPoint.x > 1) 
		{
			Transform leftColumn = transform.parent.parent.GetChild (transform.parent.gameObject.GetComponent<GridColumnInfo> ().columnNumber - 2);

			TileItem t1 = leftColumn.GetChild ((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem> ();
			nearList.Add (t1);
			// if we can go up
			if (tile.gridPoint.y - 2 >= 0) 
			{
				TileItem t2 = leftColumn.GetChild ((int)tile.gridPoint.y - 2).gameObject.GetComponent<TileItem> ();
				nearList.Add (t2);
			}
			// if we can go down
			if (tile.gridPoint.y < 8)
			
			{
				TileItem t3 = leftColumn.GetChild ((int)tile.gridPoint.y).gameObject.GetComponent<TileItem> ();
				nearList.Add (t3);
			}
		}
		if (tile.gridPoint.x < 8)
		
		{
			Transform rightColumn = transform.parent.parent.GetChild (transform.parent.gameObject.GetComponent<GridColumnInfo> ().columnNumber);

			TileItem t4 = rightColumn.GetChild ((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem> ();
			nearList.Add (t4);
			// if we can go up
			if (tile.gridPoint.y - 2 >= 0)
			{
				TileItem t5 = rightColumn.GetChild ((int)tile.gridPoint.y - 2).gameObject.GetComponent<TileItem> ();
				nearList.Add (t5);
			}
			// if we can go down
			if (tile.gridPoint.y < 8) 
			{
				TileItem t6 = rightColumn.GetChild ((int)tile.gridPoint.y).gameObject.GetComponent<TileItem> ();
				nearList.Add (t6);
			}
		}

		if (tile.gridPoint.y > 1) 
		{

			TileItem t7 = transform.parent.GetChild ((int)tile.gridPoint.y - 2).gameObject.GetComponent<TileItem> ();
			nearList.Add (t7);
		}
		
		if (tile.gridPoint.y < 8) 
		{
			TileItem t8 = transform.parent.GetChild ((int)tile.gridPoint.y).gameObject.GetComponent<TileItem> ();
			nearList.Add (t8);
		}

		return nearList;
	}

	/// <summary>
	/// Uses the same edge tests as GetRadiusTiles but leaves out the diagonals, giving at most four
	/// cells: left, right, above and below.
	/// </summary>
	public List<TileItem> GetNearTiles()
	{
		nearList = new List<TileItem>();

		if (tile.gridPoint.x > 1) 
		{
			Transform leftColumn = transform.parent.parent.GetChild (transform.parent.gameObject.GetComponent<GridColumnInfo> ().columnNumber - 2);
			
			TileItem t1 = leftColumn.GetChild ((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem> ();
			nearList.Add (t1);
		}
		if (tile.gridPoint.x < 8)
		
		{
			Transform rightColumn = transform.parent.parent.GetChild (transform.parent.gameObject.GetComponent<GridColumnInfo> ().columnNumber);

			TileItem t4 = rightColumn.GetChild ((int)tile.gridPoint.y - 1).gameObject.GetComponent<TileItem> ();
			nearList.Add (t4);
		}

		if (tile.gridPoint.y > 1) 
		{
			
			TileItem t7 = transform.parent.GetChild ((int)tile.gridPoint.y - 2).gameObject.GetComponent<TileItem> ();
			nearList.Add (t7);
		}
		
		if (tile.gridPoint.y < 8) 
		{
			TileItem t8 = transform.parent.GetChild ((int)tile.gridPoint.y).gameObject.GetComponent<TileItem> ();
			nearList.Add (t8);
		}
		return nearList;
	}
	public void ToggleSelectionAnimation(bool f)
	{
		selected = f;
		anim.SetBool("Selected",selected);
	}
	
	public void PlayBlipAnimation()
	{
		// The scale is saved before the blip is unparented and is restored when the blip is
		// attached again.
		Vector3 oldScale = blip_anim.gameObject.transform.localScale;
		blip_anim.gameObject.GetComponent<SpriteRenderer>().color = tile.blipColor;
		// Once unparented, the blip no longer follows this cell's transform while the effect
		// plays.
		blip_anim.gameObject.transform.SetParent(null);
		StartCoroutine(Blip(oldScale));
	}

	/// <summary>
	/// Waits one second, then attaches the blip again, moves it back onto this cell and restores
	/// its scale. PlayOnce is set here but not cleared.
	/// </summary>
	IEnumerator Blip(Vector3 oldScale)
	{
		blip_anim.SetBool("PlayOnce",true);
		yield return new WaitForSeconds(1.0f);
		blip_anim.gameObject.transform.SetParent(this.transform);
		blip_anim.gameObject.transform.position = this.transform.position;
		blip_anim.gameObject.transform.localScale = oldScale;

	}

	public void PlayInsertAnimation()
	{
		anim.SetBool("Insert",true);

	}

	public void StopInsertAnimation()
	{
		// Stopping also clears Selected, so the cell leaves the insert state unselected.
		anim.SetBool("Selected",false);
		anim.SetBool("Insert",false);
		
	}

	public void PlayDropAnimation()
	{
		anim.SetBool("Drop",true);
	}

	public void StopDropAnimation()
	{
		anim.SetBool("Selected",false);
		anim.SetBool("Drop",false);
	}

}

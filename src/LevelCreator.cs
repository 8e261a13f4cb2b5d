/*
 * Runs a level designer. Start builds one palette button per tile prefab under Resources/Tiles and
 * collects the grid's TileItems row by row. A press-and-drag selects tiles, and releasing paints
 * them all with the type chosen through SelectTile. SaveLevel turns the grid types, quest slots
 * with a positive quantity, turns and time into a new GameObject with a Level component. LoadLevel
 * reads a Level prefab from Resources/Levels back into the same grid and fields. Saving and
 * loading both index tiles by the grid order built in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelCreator : MonoBehaviour
{
	public TileType selectedType;
	
	private TileItem tile1;
	private TileItem tile2;
	
	public List<TileItem> selectedList = new List<TileItem>();
	
	private List<TileItem> gridTiles = new List<TileItem>();
	
	public List<TileType> savedGrid = new List<TileType>();
	
	public TileItem tempTile;
	public TileItem latestTile;
	
	public Transform grid;
	public InputField inputLevelUI;
	public InputField inputTurnsUI;
	public InputField inputTimeUI;
	
	private static LevelCreator lc_instance;
	public GameObject[] allTiles;
	
	public Transform questList;
	
	public GameObject TileButtonPrefab;
	
	public static LevelCreator instance
	{
		get{return lc_instance;}
	}

	/// <summary>
	/// Keeps one instance: a second LevelCreator destroys its own GameObject and the static
	/// reference stays on the first.
	/// </summary>
	void Awake () 
	{
		if(lc_instance != null)
		{
			if(lc_instance != this)
			{
				Destroy (this.gameObject);
			}
			return;
		}
		else
		{
			lc_instance = this;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		allTiles = Resources.LoadAll<GameObject>("Tiles");
		foreach(GameObject g in allTiles)
		{
			GameObject go = Instantiate(TileButtonPrefab);
			go.GetComponent<SelectTile>().InitTileButton(g.GetComponent<TileData>().tile);
			go.transform.SetParent(transform);
			go.transform.localScale = new Vector3(1f,1f,1f);
		}
		
		// Rows are read in child order, and tiles within each row in order, so index 0 is the
		// first tile of the first row. Saved and loaded grids use this same order.
		foreach(Transform row in grid)
		{
			foreach(Transform t in row)
			{
				gridTiles.Add(t.gameObject.GetComponent<TileItem>());
			}
		}
	}
	
	public void SelectTile(TileType tt)
	{
		selectedType = tt;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A new press clears tile1, so a drag only collects tiles if it began over a collider.
		if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{
			tile1 = null;
			tile2 = null;
			// A zero-length 2D ray from the pointer's world position finds the collider under it.
			// The touch branches also read Input.mousePosition for the position.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(hit.collider != null)
			{
				tile1 = hit.collider.gameObject.GetComponent<TileItem>();
				selectedList.Add(tile1);
				latestTile = tile1;
				latestTile.ToggleSelectionAnimation(true);
			}
		}
		if(Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved))
		{
			RaycastHit2D hit2 = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(hit2.collider != null && tile1 != null)
			{
				tile2 = hit2.collider.gameObject.GetComponent<TileItem>();
				// This check adds each tile once per drag, even when the pointer stays over it for
				// many frames.
				if(!selectedList.Contains(tile2))
				{
					selectedList.Add(tile2);
					latestTile = tile2;
					latestTile.ToggleSelectionAnimation(true);
				}
			}
		}
		if(Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
		{
			AssignTiles();
		}
	}
	
	void AssignTiles()
	{
		// If no prefab matches selectedType, the selected tiles get a null sprite and a white
		// colour.
		Sprite s = null;
		Color sprColor = new Color(1f,1f,1f,1f);
		foreach(GameObject tt in allTiles)
		{
			if(tt.GetComponent<TileData>().tile.baseType == selectedType)
			{
				s = tt.GetComponent<TileData>().tile.img;
				sprColor = tt.GetComponent<TileData>().tile.blipColor;
				break;
			}
		}
		
		foreach (TileItem n in selectedList)
		{
			n.SetupColor(selectedType, s, sprColor);
			n.ToggleSelectionAnimation(false);
		}
		
		// Clearing the list ends the selection, so the next press starts a new one.
		selectedList.Clear();
	}
	
	public void SaveLevel()
	{
		savedGrid.Clear();
		
		foreach(TileItem t in gridTiles)
		{
			savedGrid.Add(t.tile.baseType);
		}
		
		// The level is created only as a new scene object named after the typed number, for
		// example Level_12.
		GameObject lvl = new GameObject("Level_"+inputLevelUI.text);
		lvl.AddComponent<Level>();
		lvl.GetComponent<Level>().level.grid.AddRange(savedGrid);
		
		foreach(Transform t in questList)
		{
			// Slots with a quantity of 0 or less are left out of the level.
			if(t.gameObject.GetComponent<QuestItemEditor>().quest.quantity > 0)
			{
				// A copy, so editing or loading the slot later leaves the saved level as it is.
				Quest q = new Quest();
				q.type = t.gameObject.GetComponent<QuestItemEditor>().quest.type;
				q.quantity = t.gameObject.GetComponent<QuestItemEditor>().quest.quantity;
				lvl.GetComponent<Level>().level.quests.Add(q);
			}
		}
		
		// int.Parse throws on empty or non-numeric text, which ends the method after the object
		// and quests were already added.
		lvl.GetComponent<Level>().level.turns = int.Parse(inputTurnsUI.text);
		lvl.GetComponent<Level>().level.time = int.Parse(inputTimeUI.text);
	}
	
	public void LoadLevel()
	{
		// Clearing first sets every slot's quantity to 0, so the search below, which fills slots
		// with quantity 0 or less, sees all slots as free.
		foreach(Transform t in questList)
		{
			t.gameObject.GetComponent<QuestItemEditor>().ClearQuest();
		}

		string newLevel = inputLevelUI.text;
		
		List<TileType> levelGrid = new List<TileType>();
		
		// For example, text 12 loads Levels/Level_12. If no such prefab exists, level is null and
		// the access below throws.
		GameObject level = Resources.Load<GameObject>("Levels/Level_"+newLevel);
		print(level);

		levelGrid.AddRange(level.gameObject.GetComponent<Level>().level.grid);
		
		Sprite s = null;
		Color sprColor = new Color(1f,1f,1f,1f);
		
		// i walks levelGrid in step with gridTiles, so the level's grid needs at least as many
		// entries as the scene grid has tiles.
		int i = 0;
		// The sprite and colour are looked up by the type each tile loads from levelGrid.
		foreach(TileItem t in gridTiles)
		{
			foreach(GameObject tt in allTiles)
			{
				if(tt.GetComponent<TileData>().tile.baseType == levelGrid[i])
				{
					s = tt.GetComponent<TileData>().tile.img;
					sprColor = tt.GetComponent<TileData>().tile.blipColor;
					break;
				}
			}
			
			t.SetupColor(levelGrid[i], s, sprColor);
			i++;
		}
		
		// Each quest goes into the first empty slot. Quests beyond the number of slots are not
		// placed.
		foreach(Quest q in level.gameObject.GetComponent<Level>().level.quests)
		{
			foreach(Transform t in questList)
			{
				if(t.gameObject.GetComponent<QuestItemEditor>().quest.quantity <= 0)
				{
					t.gameObject.GetComponent<QuestItemEditor>().LoadQuest(q);
					break;
				}
			}
		}
		
		inputTurnsUI.text = level.gameObject.GetComponent<Level>().level.turns.ToString();
		inputTimeUI.text = level.gameObject.GetComponent<Level>().level.time.ToString();
	}
	
	/// <summary>
	/// Returns null when no loaded tile prefab has the given type. It needs Start to have filled
	/// allTiles.
	/// </summary>
	public Sprite GetTileSprite(TileType tt)
	{
		Sprite s = null;
		foreach(GameObject tile in allTiles)
		{
			if(tile.GetComponent<TileData>().tile.baseType == tt)
			{
				s = tile.GetComponent<TileData>().tile.img;
				break;
			}
		}
		return s;
	}
}

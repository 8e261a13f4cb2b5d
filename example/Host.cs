// The host: what the Unity engine and the scene files do for the scripts. It builds each scene's objects with the
// values a scene file would hold, registers the scenes with the engine stand-in, runs the frames, and turns typed
// commands into a player's button presses, drags and typing. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Scene builders fill the presses and inputs registries as they build each scene. Press, Type and
/// Screen read those registries, and only Start empties them, so names from scenes already left
/// behind stay in them. Pressable and Visible keep such stale names out of reach.
/// </summary>
public static class Host
{
	/// <summary>
	/// Maps a button's object name to that object and its click action. AddButton writes through
	/// the indexer, so a later button with the same name replaces the earlier entry.
	/// </summary>
	static readonly Dictionary<string, KeyValuePair<GameObject, Action>> presses = new Dictionary<string, KeyValuePair<GameObject, Action>>();
	/// <summary>
	/// Maps an input field's name to the field and its end-edit action, which is null for the
	/// creator's Level, Turns and Time fields.
	/// </summary>
	static readonly Dictionary<string, KeyValuePair<InputField, Action>> inputs = new Dictionary<string, KeyValuePair<InputField, Action>>();

	public static void Main()
	{
		Start();
		Console.Write(Screen());
		string line;
		// Engine.quit is tested before reading, so once a quit command or the game sets it, no
		// further line is read.
		while(!Engine.quit && (line = Console.ReadLine()) != null)
		{
			// Each command is echoed with "> " so the transcript shows it above the screen it
			// produced.
			Console.WriteLine("> " + line);
			Console.Write(Do(line));
		}
	}

	/// <summary>
	/// Starts the game afresh: the engine's reset, then the first scene.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		// The registries still hold objects from the previous run; clearing them keeps old names
		// from being pressed or typed into.
		presses.Clear();
		inputs.Clear();
		// These names are what the load command hands to Application.LoadLevel.
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("Main", MainMenu);
		Engine.RegisterScene("InGame", InGame);
		Engine.RegisterScene("LevelCreator", Creator);
		Engine.Load("Intro");
	}

	/// <summary>
	/// Runs one command, then a second of game time (wait: its own time; show: none), and gives the screen.
	/// </summary>
	public static string Do(string line)
	{
		// Empty entries are dropped, so "press   OK" works and a blank line returns nothing and
		// runs no frames.
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			return string.Empty;
		}
		// Most commands advance one second of game time; wait sets its own time and show sets
		// zero.
		float seconds = 1f;
		// A missing or bad argument or an exception from game code is logged, and the frames still
		// run. For example, "wait" alone throws on words[1] and then runs the default one second.
		try
		{
			switch(words[0])
			{
			case "wait":
				// The invariant culture makes "0.5" parse with a dot whatever the machine's
				// locale.
				seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
				break;
			case "press":
				if(words.Length < 2 || !Press(words[1]))
				{
					return "cannot press that here\n";
				}
				break;
			case "drag":
			case "tap":
				// Tap is a one-point drag: the tile gets both the down and the up event. The early
				// returns here and below run no frames.
				if(words.Length < 2 || Grid() == null)
				{
					return "no grid here\n";
				}
				if(Covered())
				{
					return "the grid is covered\n";
				}
				Drag(words);
				break;
			case "type":
				// The text is every word after the name, joined by single spaces, so "type Turns
				// 20" sets "20" and "type Quest1" alone sets an empty text.
				if(words.Length < 2 || !Type(words[1], string.Join(" ", words, 2, words.Length - 2)))
				{
					return "no such input field here\n";
				}
				break;
			case "load":
				Application.LoadLevel(words[1]);
				break;
			case "show":
				seconds = 0f;
				break;
			case "quit":
				// Quitting returns at once, without running frames or drawing the screen.
				Engine.quit = true;
				return string.Empty;
			default:
				return "commands: wait S | press NAME | drag X,Y X,Y ... | tap X,Y | type NAME TEXT | load SCENE | show | quit\n";
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e);
		}
		Engine.Run(seconds);
		// The screen is left out when quit was set, whether by the command or by the game during
		// the run.
		return Engine.quit ? string.Empty : Screen();
	}

	static bool Press(string name)
	{
		// Names such as "Tile/Bomb" pick a tile button by its type. Substring(5) removes the five
		// characters of "Tile/".
		if(name.StartsWith("Tile/"))
		{
			// The first pressable SelectTile in FindAll order whose type matches is pressed. A
			// second button of the same type is never reached while the first stays pressable.
			SelectTile tile = Engine.FindAll<SelectTile>().Find(t => t.type.ToString() == name.Substring(5) && Pressable(t.gameObject));
			if(tile == null)
			{
				return false;
			}
			tile.AssignTile();
			return true;
		}
		KeyValuePair<GameObject, Action> press;
		// A name whose button is gone, hidden, non-interactable or behind the message counts as
		// not found, so Do reports it and runs no frames.
		if(!presses.TryGetValue(name, out press) || !Pressable(press.Key))
		{
			return false;
		}
		press.Value();
		return true;
	}

	static bool Type(string name, string text)
	{
		KeyValuePair<InputField, Action> input;
		if(!inputs.TryGetValue(name, out input) || !input.Key || !Visible(input.Key.gameObject))
		{
			return false;
		}
		// The text is set first and the end-edit action runs after it, so the action reads the new
		// value.
		input.Key.text = text;
		if(input.Value != null)
		{
			input.Value();
		}
		return true;
	}

	/// <summary>
	/// In InGame the points get the tiles' pointer events; in LevelCreator the mouse is pressed, moved and released
	/// at the tiles' positions, a frame each.
	/// </summary>
	static void Drag(string[] words)
	{
		List<TileItem> tiles = new List<TileItem>();
		for(int i = 1; i < words.Length; i++)
		{
			// Each point is "X,Y", 1-based column then row. "3,5" gives
			// Grid().GetChild(2).GetChild(4), the object named Tile3,5. A malformed point throws,
			// and Do's catch logs it.
			string[] xy = words[i].Split(',');
			tiles.Add(Grid().GetChild(int.Parse(xy[0]) - 1).GetChild(int.Parse(xy[1]) - 1).GetComponent<TileItem>());
		}
		TileItem last = tiles[tiles.Count - 1];
		// In-game, the handlers are called directly in the order down, one enter per later point,
		// then up. No frame runs between them.
		if(GridManager.instance)
		{
			GridManager.instance.OnTileDownEvent(tiles[0]);
			for(int i = 1; i < tiles.Count; i++)
			{
				GridManager.instance.OnTileEnterEvent(tiles[i]);
			}
			GridManager.instance.OnTileUpEvent(last);
			return;
		}
		// In the creator, one Engine.Step follows each mouse change, so the press, every move and
		// the release arrive on separate frames. The positions are the tiles' world positions.
		Input.Press(tiles[0].transform.position);
		Engine.Step();
		for(int i = 1; i < tiles.Count; i++)
		{
			Input.Move(tiles[i].transform.position);
			Engine.Step();
		}
		Input.Release(last.transform.position);
		Engine.Step();
	}

	static Transform Grid()
	{
		if(GridManager.instance)
		{
			return GridManager.instance.transform;
		}
		// A null result means the scene has no grid: drag and tap refuse, and Screen prints no
		// grid rows.
		return LevelCreator.instance ? LevelCreator.instance.grid : null;
	}

	static bool Visible(GameObject go)
	{
		if(!go.activeInHierarchy)
		{
			return false;
		}
		// A disabled Canvas on the object or on any ancestor hides it. The message's canvas is
		// disabled while no message shows, so its texts and its OK and Cancel buttons count as
		// hidden.
		for(Transform t = go.transform; t != null; t = t.parent)
		{
			Canvas canvas = t.GetComponent<Canvas>();
			if(canvas != null && !canvas.enabled)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// While the message is shown, its canvas takes the pointer: only its own buttons can be pressed.
	/// </summary>
	static bool Pressable(GameObject go)
	{
		// While the message shows, only objects directly under the MessageManager's object pass
		// the last test; in these scenes those are OK and Cancel.
		return go && Visible(go) && go.GetComponent<Button>().interactable && (!Message() || go.transform.parent == MessageManager.instance.transform);
	}

	static bool Message()
	{
		return MessageManager.instance && MessageManager.instance.messangerCanvas.enabled;
	}

	/// <summary>
	/// In InGame the message and the game's panels lie over the grid, so no tile gets a pointer event.
	/// </summary>
	static bool Covered()
	{
		GameManager game = GameManager.instance;
		// This is only true in-game. In the creator GridManager.instance is null, so the message
		// never blocks the grid there.
		return GridManager.instance && (Message() || game.pausePanel.activeSelf || game.levelCompletePanel.activeSelf || game.gameOverPanel.activeSelf);
	}

	/// <summary>
	/// The scene's name, the grid, every shown text and image, the names press and type take, and saved levels.
	/// </summary>
	public static string Screen()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("== " + Application.loadedLevelName + " ==");
		Transform grid = Grid();
		if(grid != null)
		{
			Rows(s, "  ", (x, y) =>
			{
				// x is the column and y the row, both 0-based, matching the order Rows passes them
				// in. The tile image is child 0, as TileGrid builds it.
				Transform tile = grid.GetChild(x).GetChild(y);
				string type = tile.GetComponent<TileItem>().tile.baseType.ToString();
				Sprite sprite = tile.GetChild(0).GetComponent<Image>().sprite;
				// A tile whose image is not its type's shows both.
				return sprite == null || sprite.name == type ? type : type + "[" + sprite.name + "]";
			});
		}
		foreach(Text t in Engine.FindAll<Text>())
		{
			// Empty or hidden texts are skipped, and newlines become " / " so each text stays on
			// one line.
			if(t.enabled && t.text != string.Empty && Visible(t.gameObject))
			{
				s.AppendLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " / "));
			}
		}
		List<string> names = new List<string>();
		foreach(Image i in Engine.FindAll<Image>())
		{
			Transform parent = i.transform.parent;
			// Images whose parent holds a TileItem are tile images, which the grid rows already
			// show.
			if(i.enabled && i.sprite != null && Visible(i.gameObject) && (parent == null || parent.GetComponent<TileItem>() == null))
			{
				names.Add(i.gameObject.name + "(" + i.sprite.name + ")");
			}
		}
		// The images line is printed even when no image qualifies.
		s.AppendLine("  images: " + string.Join(" ", names));
		names.Clear();
		// The press line lists the same names Press accepts: the registered buttons that are
		// pressable now, then one "Tile/TYPE" for each pressable tile button. Repeated types
		// appear more than once.
		foreach(KeyValuePair<string, KeyValuePair<GameObject, Action>> press in presses)
		{
			if(Pressable(press.Value.Key))
			{
				names.Add(press.Key);
			}
		}
		foreach(SelectTile tile in Engine.FindAll<SelectTile>())
		{
			if(Pressable(tile.gameObject))
			{
				names.Add("Tile/" + tile.type);
			}
		}
		s.AppendLine("  press: " + string.Join(" ", names));
		names.Clear();
		foreach(KeyValuePair<string, KeyValuePair<InputField, Action>> input in inputs)
		{
			if(input.Value.Key && Visible(input.Value.Key.gameObject))
			{
				names.Add(input.Key + "=" + input.Value.Key.text);
			}
		}
		// The type line appears only when some visible field exists, and shows each field's
		// current text after "=".
		if(names.Count > 0)
		{
			s.AppendLine("  type: " + string.Join(" ", names));
		}
		foreach(Level level in Engine.FindAll<Level>())
		{
			string quests = string.Empty;
			foreach(Quest q in level.level.quests)
			{
				quests += " " + q.type + " x" + q.quantity;
			}
			s.AppendLine("  saved " + level.gameObject.name + ": turns " + level.level.turns + ", time " + level.level.time + ", quests" + quests);
			// A saved grid is printed only when it holds exactly 64 entries. It is stored column
			// by column, so x*8+y puts entry 10 at column 1, row 2, counting from 0.
			if(level.level.grid.Count == 64)
			{
				Rows(s, "    ", (x, y) => level.level.grid[x * 8 + y].ToString());
			}
		}
		return s.ToString();
	}

	/// <summary>
	/// Eight rows of eight cells, column x and row y from 0, row 0 on top; every cell keeps a space after it.
	/// </summary>
	static void Rows(StringBuilder s, string indent, Func<int, int, string> cell)
	{
		// All 64 cells are built before any row is written, so the widest cell is known. Cells of
		// up to 11 characters keep the minimum width of 12; a 14-character cell makes every column
		// 15 wide.
		string[,] cells = new string[8, 8];
		int width = 12;
		for(int y = 0; y < 8; y++)
		{
			for(int x = 0; x < 8; x++)
			{
				cells[x, y] = cell(x, y);
				width = Math.Max(width, cells[x, y].Length + 1);
			}
		}
		for(int y = 0; y < 8; y++)
		{
			string row = string.Empty;
			for(int x = 0; x < 8; x++)
			{
				row += cells[x, y].PadRight(width);
			}
			// TrimEnd removes the padding after the last cell.
			s.AppendLine(indent + row.TrimEnd());
		}
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Without a parent the object stays at the scene root.
		if(parent != null)
		{
			go.transform.SetParent(parent);
		}
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Image Picture(string name, Transform parent, string sprite)
	{
		Image i = Add<Image>(name, parent);
		// A null name leaves the image without a sprite, and such images stay out of Screen's
		// images line.
		i.sprite = sprite == null ? null : new Sprite(sprite);
		return i;
	}

	static GameObject AddButton(string name, Transform parent, Action action)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<Button>();
		// The button is registered under its object name. Press and Screen use that name, and a
		// repeated name replaces the earlier registration.
		presses[name] = new KeyValuePair<GameObject, Action>(go, action);
		return go;
	}

	static GameObject Panel(string name, string title)
	{
		GameObject go = Make(name, null);
		Label(name + "/Title", go.transform, title);
		// Panels start inactive, so their title and children stay hidden until something activates
		// them.
		go.SetActive(false);
		return go;
	}

	static Animator OneShot(string name, Transform parent)
	{
		Animator a = Add<Animator>(name, parent);
		a.AddState("PlayOnce", new PlayOnce());
		return a;
	}

	static InputField Field(string name, Transform parent, Action endEdit)
	{
		InputField field = Add<InputField>(name, parent);
		// The end-edit action may be null; Type then only sets the text.
		inputs[name] = new KeyValuePair<InputField, Action>(field, endEdit);
		return field;
	}

	static Sprite[] Stars()
	{
		// Each call makes new Sprite objects, so the menu's levels and the in-game grid manager
		// get separate arrays.
		return new Sprite[] { new Sprite("stars1"), new Sprite("stars2"), new Sprite("stars3") };
	}

	static void Intro()
	{
		LoadingScreen loading = Add<LoadingScreen>("LoadingScreen", null);
		// Only this scene sets isIntro; the Loading scene builds the same screen without it.
		loading.isIntro = true;
		loading.loadingBar = Picture("LoadingBar", loading.transform, "loading_bar");
		loading.loadingBar.fillAmount = 0f;

		Add<GoogleLeach>("GoogleLeach", null);

		MessageManager messages = Add<MessageManager>("MessageManager", null);
		messages.messangerCanvas = messages.gameObject.AddComponent<Canvas>();
		messages.messangerCanvas.enabled = false;
		messages.gameObject.AddComponent<Animator>();
		messages.msg = Label("Message", messages.transform, string.Empty);
		// OK and Cancel sit directly under the MessageManager's object, which is what Pressable
		// lets through while a message shows.
		messages.okBTN = AddButton("OK", messages.transform, messages.OkSelected);
		messages.cancelBTN = AddButton("Cancel", messages.transform, messages.CancelSelected);

		AdmobManager admob = Add<AdmobManager>("AdmobManager", null);
		admob.rewardedVideoAdUnitId = "rewarded-video-unit";
		admob.interstitialAdUnitId = "interstitial-unit";

		Add<GoogleAnalyticsV4>("GoogleAnalyticsV4", null);

		Add<Reporter>("Reporter", null).gameObject.AddComponent<ReporterGUI>();
	}

	static void Loading()
	{
		LoadingScreen loading = Add<LoadingScreen>("LoadingScreen", null);
		loading.loadingBar = Picture("LoadingBar", loading.transform, "loading_bar");
		loading.loadingBar.fillAmount = 0f;
		Picture("Spinner", null, "spinner").gameObject.AddComponent<Rotate>();
	}

	static void Audio()
	{
		AudioManager audio = Add<AudioManager>("AudioManager", null);
		audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
		// Six pop clips, named pop1 to pop6.
		for(int i = 1; i <= 6; i++)
		{
			audio.popSounds.Add(new AudioClip("pop" + i));
		}
		audio.bombSound = new AudioClip("bomb");
		audio.laserSound = new AudioClip("laser");
		audio.timerSound = new AudioClip("timer");
		audio.diamondSound = new AudioClip("diamond");
		audio.questCompleteSound = new AudioClip("quest_complete");
		audio.levelCompleteSound = new AudioClip("level_complete");
		audio.inGameSnapshot = new AudioMixerSnapshot("InGame");
	}

	static void MainMenu()
	{
		GameManager game = Add<GameManager>("GameManager", null);
		game.diamondsUI = Label("Diamonds", null, string.Empty);
		game.starsUI = Label("Stars", null, string.Empty);
		game.googleServicesIcon = Picture("ServicesSignedIn", null, "services_on").gameObject;
		game.tutorialPanel = Panel("Tutorial", "Drag a chain of three or more like tiles to clear them.");
		AddButton("Tutorial/Close", game.tutorialPanel.transform, () => game.ToggleTutorial(false));
		AddButton("Tutorial", null, game.RequestOpenTutorialLevel);
		AddButton("Quit", null, game.RequestQuitGame);
		AddButton("Reset", null, game.RequestResetGameProgress);
		AddButton("Services", null, () => GoogleLeach.instance.TogglePlayServices());
		AddButton("Achievements", null, () => GoogleLeach.instance.ShowAchievements());
		AddButton("Leaderboards", null, () => GoogleLeach.instance.ShowLeaderboards());
		AddButton("Progress", null, () => GoogleLeach.instance.GetAchievementProgress());

		Audio();

		UnityAdsManager ads = Add<UnityAdsManager>("UnityAdsManager", null);
		// gameId is a non-public instance field, so it is set through reflection. If the field is
		// not found, GetField gives null and SetValue throws.
		typeof(UnityAdsManager).GetField("gameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, "unity-ads-game");
		ads.zoneId = "rewardedVideo";
		AddButton("VideoAd", null, ads.RequestShowRewardedAd);

		LevelManager levels = Add<LevelManager>("Levels", null);
		levels.stars = Stars();
		// There is one level button per .json file in Resources/Levels beside the program. Only
		// the count is used, so three files give buttons Level1 to Level3, whatever the files are
		// called.
		int count = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels"), "*.json").Length;
		for(int n = 1; n <= count; n++)
		{
			string name = "Level" + n;
			LevelBTN level = null;
			// The lambda captures the variable level, which is declared inside the loop so each
			// button has its own. It is assigned before any press can run the lambda.
			level = AddButton(name, levels.transform, () => level.PlayLevel()).AddComponent<LevelBTN>();
			level.levelUI = Label(name + "/Number", level.transform, string.Empty);
			level.starsUI = Picture(name + "/Stars", level.transform, null);
			level.scoreUI = Label(name + "/Score", level.transform, "New");
			level.unlockBTN = AddButton(name + "/Unlock", level.transform, level.RequestUnlockLevel).GetComponent<Button>();
			AddButton(name + "/Debug", level.transform, level.DebugModePlayLevel);
		}

		GameObject skills = Make("Skills", null);
		skills.AddComponent<SkillsManager>();
		AddSkill(skills.transform, "Bomb", SkillId.Bomb_Upgradable, "Bombs clear the tiles around them.");
		AddSkill(skills.transform, "Laser", SkillId.Laser_Upgradable, "Lasers clear a whole row or column.");
		AddSkill(skills.transform, "Timer", SkillId.Timer_Upgradable, "Timers give extra seconds.");
		AddSkill(skills.transform, "Diamond", SkillId.Diamond_Upgradable, "Diamonds drop more often.");
		AddSkill(skills.transform, "Wildcard", SkillId.Wildcard_Upgradable, "Multicolor tiles join any chain.");
	}

	static void AddSkill(Transform parent, string name, SkillId id, string description)
	{
		Skill skill = Add<Skill>(name, parent);
		skill.id = id;
		skill.skillName = name;
		skill.skillDescription = description;
		skill.vId = 1;
		skill.skillDescriptionUI = Label(name + "/Description", skill.transform, string.Empty);
		skill.skillLevelUI = Label(name + "/Level", skill.transform, string.Empty);
		skill.statIncreaseUI = Label(name + "/Stat", skill.transform, string.Empty);
		skill.maxLevelUI = Label(name + "/MaxLevel", skill.transform, string.Empty);
		skill.upgradeCostsGO = Make(name + "/Costs", skill.transform);
		skill.upgradeCostDiamondsUI = Label(name + "/Diamonds", skill.upgradeCostsGO.transform, string.Empty);
		skill.needStarsUI = Label(name + "/Stars", skill.upgradeCostsGO.transform, string.Empty);
		skill.updaterGO = Make(name + "/Updating", skill.transform);
		skill.updaterGO.SetActive(false);
		AddButton(name + "/Upgrade", skill.transform, skill.RequestUpgrade);
		// Each skill gets five levels. Level 3 costs 30 diamonds and needs 9 stars; its stat is 4,
		// or 2.0 for the diamond skill (3 × 0.5 + 0.5).
		for(int level = 1; level <= 5; level++)
		{
			SkillData data = new SkillData();
			data.vId = 1;
			data.level = level;
			data.upgradeCostDiamonds = level * 10;
			data.needStars = level * 3;
			data.statIncrease = id == SkillId.Diamond_Upgradable ? level * 0.5f + 0.5f : level + 1;
			skill.levelsData.Add(data);
		}
	}

	/// <summary>
	/// Eight columns of eight tiles, row 1 on top; each tile has its image as child 0 and a blip child.
	/// </summary>
	static Transform TileGrid()
	{
		GameObject grid = Make("Grid", null);
		for(int x = 1; x <= 8; x++)
		{
			GameObject column = Make("Column" + x, grid.transform);
			column.AddComponent<GridColumnInfo>().columnNumber = x;
			// Columns are 100 apart to the right and rows 100 apart downwards, so row 1 is on top.
			// Each 100 by 100 collider covers one tile's cell.
			column.transform.localPosition = new Vector3(x * 100f, 0f, 0f);
			for(int y = 1; y <= 8; y++)
			{
				TileItem tile = Add<TileItem>("Tile" + x + "," + y, column.transform);
				tile.tile = new Tile();
				tile.transform.localPosition = new Vector3(0f, y * -100f, 0f);
				tile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
				Animator anim = tile.gameObject.AddComponent<Animator>();
				anim.AddState("Insert", null, "StopInsertAnimation");
				anim.AddState("Drop", null, "StopDropAnimation");
				// The image must be child 0, because Screen reads the tile image as GetChild(0).
				Picture("Image", tile.transform, null);
				tile.blip_anim = OneShot("Blip", tile.transform);
				tile.blip_anim.gameObject.AddComponent<SpriteRenderer>();
			}
		}
		return grid.transform;
	}

	static void InGame()
	{
		Audio();

		GameManager game = Add<GameManager>("GameManager", null);
		// Covered checks these three panels; while any of them is active, drag and tap are
		// refused.
		game.pausePanel = Panel("Paused", "Paused");
		game.levelCompletePanel = Panel("LevelComplete", "Level complete!");
		game.gameOverPanel = Panel("GameOver", "Game over");
		game.gameOverUI = Label("GameOver/Reason", game.gameOverPanel.transform, string.Empty);
		AddButton("Pause", null, game.TogglePausedMenu);

		QuestManager quests = Add<QuestManager>("Quests", null);
		for(int i = 1; i <= 3; i++)
		{
			QuestItem quest = Add<QuestItem>("Quest" + i, quests.transform);
			quest.quest = new Quest();
			quest.questUI = Label("Quest" + i + "/Count", quest.transform, string.Empty);
			quest.imgUI = Picture("Quest" + i + "/Tile", quest.transform, null);
			quest.questCompleteUI = Make("Quest" + i + "/Complete", quest.transform);
			quest.questTickUI = Make("Quest" + i + "/Tick", quest.transform);
			Animator anim = quest.gameObject.AddComponent<Animator>();
			anim.AddState("Add", null, "AnimatorResetAddBool");
		}

		Transform grid = TileGrid();
		// GridManager sits on the grid object, so Grid() returns this transform and Drag and
		// Screen find the tiles as its children.
		GridManager manager = grid.gameObject.AddComponent<GridManager>();
		manager.scoreUI = Label("Score", null, string.Empty);
		manager.levelUI = Label("Level", null, string.Empty);
		manager.turnsUI = Label("Moves", null, string.Empty);
		manager.timerUI = Label("Time", null, string.Empty);
		manager.timerFill = Picture("TimerBar", null, "timer_bar");
		manager.timerBarAnim = manager.timerFill.gameObject.AddComponent<Animator>();
		manager.timerBarAnim.AddState("AddTime", new TimerController());
		manager.diamondsUI = Label("Diamonds", null, string.Empty);
		manager.diamondsAnim = OneShot("DiamondsGlow", null);
		// These score labels sit under the level-complete panel, so they stay hidden until that
		// panel is activated.
		manager.finalScoreUI = Label("LevelComplete/Score", game.levelCompletePanel.transform, string.Empty);
		manager.bestScoreUI = Label("LevelComplete/Best", game.levelCompletePanel.transform, string.Empty);
		manager.levelStarsUI = Picture("LevelComplete/Stars", game.levelCompletePanel.transform, null);
		manager.starsList = Stars();
		manager.sufflingUI = Picture("Shuffling", null, "shuffling");
		manager.sufflingUI.gameObject.SetActive(false);
		manager.bombAnim = OneShot("BombBlast", null);
		manager.laserRowBombAnim = OneShot("RowLaserBeam", null);
		manager.laserColumnBombAnim = OneShot("ColumnLaserBeam", null);
		manager.timerAnim = OneShot("TimerGlow", null);
		manager.nonSelectableTileTypes = new TileType[] { TileType.None, TileType.Block, TileType.Diamond, TileType.Bomb, TileType.RowLaser, TileType.ColumnLaser, TileType.Timer, TileType.RewardedVideoAd };
	}

	static void Creator()
	{
		Add<Camera>("Camera", null);
		Transform grid = TileGrid();

		Transform quests = Make("Quests", null).transform;
		for(int i = 1; i <= 3; i++)
		{
			QuestItemEditor quest = null;
			// The button and the field are both named "Quest" + i. They live in separate
			// registries, so both "press Quest1" and "type Quest1 5" find their target.
			quest = AddButton("Quest" + i, quests, () => quest.InitQuestType()).AddComponent<QuestItemEditor>();
			quest.quest = new Quest();
			quest.imgUI = Picture("Quest" + i + "/Tile", quest.transform, null);
			quest.quantityUI = Field("Quest" + i, quest.transform, quest.InitQuestValue);
		}

		GameObject prefab = Engine.Prefab("TileButton");
		// Pressable reads a Button on each tile button, so the prefab needs one next to its
		// SelectTile.
		prefab.AddComponent<Button>();
		GameObject image = Engine.Prefab("Image");
		image.transform.SetParent(prefab.transform);
		prefab.AddComponent<SelectTile>().img = image.AddComponent<Image>();

		LevelCreator creator = Add<LevelCreator>("LevelCreator", null);
		creator.grid = grid;
		creator.questList = quests;
		creator.TileButtonPrefab = prefab;
		// These fields have no end-edit action; typing only sets their text.
		creator.inputLevelUI = Field("Level", null, null);
		creator.inputTurnsUI = Field("Turns", null, null);
		creator.inputTimeUI = Field("Time", null, null);
		AddButton("Save", null, creator.SaveLevel);
		AddButton("Load", null, creator.LoadLevel);
	}
}

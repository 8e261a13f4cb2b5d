using System;
using GooglePlayGames;
using LitJson;
using UnityEngine;
using Xunit;

// The engine's state is static: every test runs in one collection, one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player's session through the host, from the engine's reset.
/// </summary>
static class Play
{
	/// <summary>
	/// Every skill's stored stat at 0, so refills drop only the level's plain tiles and timers add no time.
	/// </summary>
	public static void Start()
	{
		Host.Start();
		foreach(SkillId id in Enum.GetValues(typeof(SkillId)))
		{
			Skill(id, 1, 0f);
		}
	}

	public static void Skill(SkillId id, int level, float stat)
	{
		SkillData data = new SkillData();
		data.vId = 1;
		data.level = level;
		data.statIncrease = stat;
		GameInventory.instance.SetValue(id.ToString(), JsonMapper.ToJson(data));
	}

	public static string Menu()
	{
		return Host.Do("wait 5");
	}

	/// <summary>
	/// Opens level n from the menu; without saved progress the levels before it count as done.
	/// </summary>
	public static string Level(int n)
	{
		if(!GameInventory.instance.HasValue("GameData"))
		{
			GameInventory.instance.SetValue("GameData", "{\"levels\":[],\"levelProgress\":" + (n - 1) + "}");
		}
		Menu();
		Host.Do("press Level" + n);
		return Host.Do("wait 4");
	}

	public static string Do(params string[] commands)
	{
		string screen = null;
		foreach(string c in commands)
		{
			screen = Host.Do(c);
		}
		return screen;
	}

	public static TileItem Tile(int x, int y)
	{
		return GridManager.instance.transform.GetChild(x - 1).GetChild(y - 1).GetComponent<TileItem>();
	}

	public static void Paint(TileType type, params string[] points)
	{
		foreach(string p in points)
		{
			string[] xy = p.Split(',');
			Tile(int.Parse(xy[0]), int.Parse(xy[1])).SetupColor(type, GridManager.instance.GetTileSprite(type), GridManager.instance.GetTileColor(type));
		}
	}

	/// <summary>
	/// Where the first tile of the type is, as "x,y".
	/// </summary>
	public static string Find(TileType type)
	{
		for(int x = 1; x <= 8; x++)
		{
			for(int y = 1; y <= 8; y++)
			{
				if(Tile(x, y).tile.baseType == type)
				{
					return x + "," + y;
				}
			}
		}
		return null;
	}

	public static int Count(TileType type)
	{
		int n = 0;
		for(int x = 1; x <= 8; x++)
		{
			for(int y = 1; y <= 8; y++)
			{
				n += Tile(x, y).tile.baseType == type ? 1 : 0;
			}
		}
		return n;
	}

	public static bool Logged(string text)
	{
		return Debug.messages.Exists(m => m.Contains(text));
	}

	public static PlayGamesPlatform.Achievement Achievement(string id)
	{
		PlayGamesPlatform.Achievement a;
		PlayGamesPlatform.Instance.achievements.TryGetValue(id, out a);
		return a;
	}
}

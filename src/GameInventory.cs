using UnityEngine;

/// <summary>
/// The player's saved store, kept in PlayerPrefs. Item balances are whole numbers in the same store, so a value set
/// with SetValue can be read as a balance.
/// </summary>
public class GameInventory
{
	private static GameInventory gi_instance;
	
	public static GameInventory instance
	{
		get
		{
			if(gi_instance == null)
			{
				gi_instance = new GameInventory();
			}
			return gi_instance;
		}
	}
	
	/// <summary>
	/// An unset key gives an empty string.
	/// </summary>
	public string GetValue(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}
	
	public void SetValue(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
	
	public bool HasValue(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	public void DeleteValue(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
	
	/// <summary>
	/// An unset or non-numeric value gives 0.
	/// </summary>
	public int GetInt(string key)
	{
		int value = 0;
		int.TryParse(GetValue(key), out value);
		return value;
	}
	
	public int GetItemBalance(string item)
	{
		return GetInt(item);
	}
	
	public void GiveItem(string item, int amount)
	{
		SetValue(item, (GetItemBalance(item) + amount).ToString());
	}
	
	public void TakeItem(string item, int amount)
	{
		SetValue(item, (GetItemBalance(item) - amount).ToString());
	}
}

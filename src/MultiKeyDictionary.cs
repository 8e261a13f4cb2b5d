using System.Collections.Generic;

/// <summary>
/// Dictionary keyed by a primary key that holds a dictionary keyed by a secondary key.
/// </summary>
/// <typeparam name="T1"></typeparam>
/// <typeparam name="T2"></typeparam>
/// <typeparam name="T3"></typeparam>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary <T1, Dictionary <T2, T3>>
{
	/// <summary>
	/// <para>Returns the inner dictionary for the primary key, adding an empty one if the key is missing.</para>
	/// </summary>
	/// <param name="key">Primary key</param>
	public new Dictionary<T2, T3> this[T1 key]
	{
		// Reading a missing key adds an empty inner dictionary, so a lookup also changes the
		// contents.
		get
		{
			if (!ContainsKey(key)){
				this.Add (key, new Dictionary<T2, T3>());
			}
			Dictionary<T2 , T3> _ret;             
			TryGetValue(key, out _ret);               
			return _ret;
		}
	}
	
	/// <summary>
	/// <para>Check if both keys exists.</para>
	/// </summary>
	/// <param name="key1">Primary key.</param>
	/// <param name="key2">Secondary key.</param>
	/// <returns></returns>
	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> _ret;
		// Unlike the indexer, this check never adds a key.
		TryGetValue(key1, out _ret);
		if(_ret == null)
			return false;
		
		return _ret.ContainsKey(key2);
	}
}

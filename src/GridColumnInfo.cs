using UnityEngine;

/// <summary>
/// Sits on each grid column; columnNumber is 1-based, as TileItem's lookups use it.
/// </summary>
public class GridColumnInfo : MonoBehaviour {

	public int columnNumber;
}

/*
 * Palette button that takes a tile's type and sprite and passes that type to LevelCreator in
 * AssignTile.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTile : MonoBehaviour {

	public TileType type;

	public Image img;

	public void InitTileButton(Tile _tile)
	{
		type = _tile.baseType;
		img.sprite = _tile.img;
	}

	public void AssignTile()
	{
		LevelCreator.instance.SelectTile (type);
	}
}

/*
 * Serializable tile record: type, grid position, sprite, sibling index and blip color.
 */
using UnityEngine;

[System.Serializable]
public class Tile {

	public TileType baseType;
	public Vector2 gridPoint;

	public Sprite img;
	public int siblingIndex;
	public Color blipColor;

}

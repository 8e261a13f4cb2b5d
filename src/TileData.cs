/*
 * Component that holds one serializable Tile on a GameObject.
 */
using UnityEngine;

public class TileData : MonoBehaviour {

	public Tile tile;
}

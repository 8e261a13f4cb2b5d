using UnityEngine;

/// <summary>
/// Each enum keeps None = 0, the default value of an unset field.
/// </summary>
public enum BlockType
{
	None = 0,
	Block,
	StoneBlock
}
	
public enum DropType 					
{
	None = 0,
	Diamond,
	Sandcastle
}

public enum ExtraType
{
	None = 0,
	Multicolor,
	Bomb
}

public enum NormalType
{
	None = 0,
	Lifesaver1,
	Lifesaver2,
	Flipflops1,
	Flipflops2,
	Flipflops3,
	Sunglasses1,
	Sunglasses2,
	Sunglasses3,
	Sunglasses4,
	Icecream1,
	Icecream2,
	Starfish1,
	Starfish2,
	Starfish3,
	Starfish4,
	Bag,
	Mask,
	Hat,
	Flippers,
	Ball,
	Camera1,
	Camera2,
	Umbrella1,
	Umbrella2,
	Sunblock
}

/// <summary>
/// Every tile of the grid: the plain types of NormalType in their order, then the blocking and special tiles.
/// </summary>
public enum TileType
{
	None = 0,
	Lifesaver1,
	Lifesaver2,
	Flipflops1,
	Flipflops2,
	Flipflops3,
	Sunglasses1,
	Sunglasses2,
	Sunglasses3,
	Sunglasses4,
	Icecream1,
	Icecream2,
	Starfish1,
	Starfish2,
	Starfish3,
	Starfish4,
	Bag,
	Mask,
	Hat,
	Flippers,
	Ball,
	Camera1,
	Camera2,
	Umbrella1,
	Umbrella2,
	Sunblock,
	Block,
	Diamond,
	Multicolor,
	Bomb,
	RowLaser,
	ColumnLaser,
	Timer,
	RewardedVideoAd
}

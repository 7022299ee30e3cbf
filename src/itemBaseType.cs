/// <summary>
/// Declares three enums, and only ItemBaseType sets its numbers explicitly, so reordering its
/// members keeps each value.
/// </summary>
public enum IAPItem
{
	Mushroom,
	Star,
	Flower,
	RemoveAds,
	ShowHiddenBlocks,
	UnlockWorld2,
	UnlockWorld3,
	UnlockWorld4,
}
public enum ItemBaseType
{
	Flower = 0,
	MushBig = 1,
	Diamond = 2,
	Star = 3,
	MushLive = 4
}
public enum MushroomType
{
	Live,
	Big,
}

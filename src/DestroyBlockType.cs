/// <summary>
/// Names block outcomes, with None at zero, so None is the default value.
/// </summary>
public enum DestroyBlockType
{
	None,
	Coin,
	Baloon,
	Star,
	Mush
}

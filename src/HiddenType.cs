/// <summary>
/// Names four hidden item kinds, which take the values 0 through 3 in declared order.
/// </summary>
public enum HiddenType
{
	Coin,
	Mush,
	Star,
	Diamond
}

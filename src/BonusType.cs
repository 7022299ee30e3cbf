/// <summary>
/// Names four bonus kinds, which take the implicit values 0 through 3 in declared order.
/// </summary>
public enum BonusType
{
	Coin,
	Mush,
	Star,
	Baloon,
}

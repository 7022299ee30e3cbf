/// <summary>
/// Names two shop item kinds, with Coin at zero and Dolar at one.
/// </summary>
public enum ShopItemType
{
	Coin,
	Dolar
}

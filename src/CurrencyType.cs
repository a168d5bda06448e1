/// <summary>
/// Currency a ConversionButton buys with gold.
/// </summary>
public enum CurrencyType
{
	Tech,
	Nano
}

/// <summary>
/// The two currencies; the shop's iconsCurrency array follows this order.
/// </summary>
public enum Currency
{
    Coins,
    Fearters
}

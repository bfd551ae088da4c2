/// <summary>
/// Two ranks, Weak (0) and Strong (1).
/// </summary>
public enum Rank
{
    Weak,
    Strong
}

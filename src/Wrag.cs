/// <summary>
/// Six kinds named here: four enemies, a minion and a boss.
/// </summary>
public enum Wrag
{
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4,
    Minion,
    Boss
}

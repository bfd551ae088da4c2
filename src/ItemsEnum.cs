/// <summary>
/// Names three equipment slots: one weapon and two spells.
/// </summary>
public enum ItemsEnum
{
    weapon,
    spell1,
    spell2
}

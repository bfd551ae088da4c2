/// <summary>
/// The four upgradable player stats that UpgradeSystem reads and saves.
/// </summary>
public enum Property
{
    HitPoints,
    HealthRegen,
    Armor,
    DamageFactor
}

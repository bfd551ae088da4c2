/*
 * Keeps the player's level and learning points in PlayerPrefs, tracks experience, and reads or
 * raises the four upgradable stats. AddExp adds experience and levels up while enough is banked;
 * each level costs 100 times the current level and gives one learning point. A stat's value comes
 * from its saved key when present, otherwise from the player prefab's Stats. UpgradeProperty saves
 * that value plus a step through SaveController.
 */
using UnityEngine;

public class UpgradeSystem : MonoBehaviour
{
    // The player prefab's Stats: the base values until an upgrade is saved.
    [SerializeField] private Stats playerStats;

    public static int exp;

    public static int level {
        get => PlayerPrefs.HasKey("level") ? PlayerPrefs.GetInt("level") : 1;
        set { PlayerPrefs.SetInt("level", value); PlayerPrefs.Save(); }
    }

    public int learningPoints {
        // GetInt gives 0 for a missing key, so a new player starts with no points.
        get => PlayerPrefs.GetInt("learningPoints");
        set { PlayerPrefs.SetInt("learningPoints", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Cost of the next level: 100 at level 1, 300 at level 3.
    /// </summary>
    public static int GetNeedExpToLevelUp()
    {
        return 100 * level;
    }

    public static void AddExp(int value)
    {
        exp += value;

        // Loops so one large gain can give several levels: at level 1 with 50 exp, adding 200
        // makes 250, spends 100 for level 2, then stops since 150 is under 200.
        while (exp >= GetNeedExpToLevelUp())
        {
            exp -= GetNeedExpToLevelUp();
            level++;
            PlayerPrefs.SetInt("learningPoints", PlayerPrefs.GetInt("learningPoints") + 1);
        }

        PlayerPrefs.SetInt("exp", exp);
        PlayerPrefs.Save();
    }

    public void UpgradeProperty(Property property, float step)
    {
        float value = GetValueProperty(property) + step;

        switch (property)
        {
            case Property.HitPoints: SaveController.SaveHP(value); break;
            case Property.HealthRegen: SaveController.SaveHealthRegen(value); break;
            case Property.Armor: SaveController.SaveArmor(value); break;
            case Property.DamageFactor: SaveController.SaveDamageFactor(value); break;
        }
    }

    public float GetValueProperty(Property property)
    {
        float value = 0;

        switch (property)
        {
            case Property.HitPoints:
                if (PlayerPrefs.HasKey("hp")) SaveController.LoadHP(out value); else value = playerStats.healtPoint;
                break;
            case Property.HealthRegen:
                if (PlayerPrefs.HasKey("hr")) SaveController.LoadHealthRegen(out value); else value = playerStats.healthRegen;
                break;
            case Property.Armor:
                if (PlayerPrefs.HasKey("armor")) SaveController.LoadArmor(out value); else value = playerStats.armor;
                break;
            case Property.DamageFactor:
                if (PlayerPrefs.HasKey("damageFactor")) SaveController.LoadDamageFactor(out value); else value = playerStats.damageFactor;
                break;
        }

        return value;
    }
}

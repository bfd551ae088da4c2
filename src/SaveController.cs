/*
 * Holds map unlock and completion flags in static arrays sized from the GameData text resource. It
 * persists these flags, experience, currency, player stats, equipment presets and volume through
 * PlayerPrefs. Each Save method writes one key and flushes at once. Each Load method returns a
 * fixed default, or the value from the scene Player's Stats, when its key was never written. Awake
 * must run before LoadData or SaveData for the arrays to have their full length.
 */
using UnityEngine;

public class SaveController : MonoBehaviour
{
    public static bool[] accessToMaps;
    public static int BOSS = -1;
    public static bool[] completedMaps;

    public void Awake()
    {
        var res = Resources.Load("GameData").ToString();
        // The map count is exactly the two characters after "Count Maps = ", so the resource must
        // begin with that prefix.
        int count = int.Parse(res.Substring("Count Maps = ".Length, 2));
        int bossIndex = res.IndexOf("BOSS");

        // BOSS stays -1 when the marker is absent; otherwise everything after "BOSS = " up to the
        // end of the text is parsed as the number.
        if (bossIndex > 0)
        {
            var str = res.Substring(bossIndex + "BOSS = ".Length);
            BOSS = int.Parse(str);
        }

        accessToMaps = new bool[count];
        // The first map is always unlocked on a fresh start.
        accessToMaps[0] = true;

        completedMaps = new bool[count];
    }

    public static void LoadData()
    {
        if (!PlayerPrefs.HasKey("maps"))
            return;

        var maps = PlayerPrefs.GetString("maps");
        var completed = PlayerPrefs.GetString("completed");

        if (maps.Length == 0)
            return;

        // Values come from SaveData, such as "True;False;"; dropping empty entries discards the
        // piece after the trailing semicolon.
        string[] mapValues = maps.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] compValues = completed.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        // These allocations apply only when Awake has not run; otherwise the Awake arrays are
        // filled in place, index by index.
        if (accessToMaps == null)
            accessToMaps = new bool[mapValues.Length];

        if (completedMaps == null)
            completedMaps = new bool[compValues.Length];

        print(accessToMaps + " Ёбфнирот");

        for (int i = 0; i < mapValues.Length; i++)
        {
            accessToMaps[i] = bool.Parse(mapValues[i]);
            completedMaps[i] = bool.Parse(compValues[i]);
        }

        if (PlayerPrefs.HasKey("exp"))
            UpgradeSystem.exp = PlayerPrefs.GetInt("exp");
    }

    public static void SaveData()
    {
        string message = string.Empty;
        string message2 = string.Empty;

        print(accessToMaps + " Ёбфнирот");

        // Both arrays are written over accessToMaps.Length, so two maps with access true and false
        // give "True;False;".
        for (int i = 0; i < accessToMaps.Length; i++)
        {
            message += $"{accessToMaps[i]};";
            message2 += $"{completedMaps[i]};";
        }

        PlayerPrefs.SetString("completed", message2);
        PlayerPrefs.SetString("maps", message);

        PlayerPrefs.SetInt("exp", UpgradeSystem.exp);
        PlayerPrefs.Save();
    }

    public static void SaveCoins(int coins)
    {
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.Save();

        ShopManager.UpdateCoins();
    }

    public static int LoadCoins()
    {
        // A player with no saved coins starts with 5200.
        if (!PlayerPrefs.HasKey("coins"))
            return 5200;

        return PlayerPrefs.GetInt("coins");
    }

    public static void SaveFearters(int fearters)
    {
        PlayerPrefs.SetInt("fearters", fearters);
        PlayerPrefs.Save();

        ShopManager.UpdateCoins();
    }

    public static int LoadFearters()
    {
        if (!PlayerPrefs.HasKey("fearters"))
            return 0;

        return PlayerPrefs.GetInt("fearters");
    }

    public static void SaveHP(float hp)
    {
        // HP is stored as an int, so 57.9 is saved and later loaded as 57.
        PlayerPrefs.SetInt("hp", (int)hp);
        PlayerPrefs.Save();
    }

    public static void LoadHP(out float hp)
    {
        if (!PlayerPrefs.HasKey("hp"))
        {
            // With no saved value, the Stats on the scene's Player supply it, so a Player must
            // exist when this runs.
            hp = FindObjectOfType<Player>().GetComponent<Stats>().healtPoint;
            return;
        }

        hp = PlayerPrefs.GetInt("hp");
    }

    public static void SaveHealthRegen(float regenValue)
    {
        PlayerPrefs.SetFloat("hr", regenValue);
        PlayerPrefs.Save();
    }

    public static void LoadHealthRegen(out float regenValue)
    {
        if (!PlayerPrefs.HasKey("hr"))
        {
            regenValue = FindObjectOfType<Player>().GetComponent<Stats>().healthRegen;
            return;
        }

        regenValue = PlayerPrefs.GetFloat("hr");
    }

    public static void SaveArmor(float armor)
    {
        PlayerPrefs.SetFloat("armor", armor);
        PlayerPrefs.Save();
    }

    public static void LoadArmor(out float armor)
    {
        if (!PlayerPrefs.HasKey("armor"))
        {
            armor = FindObjectOfType<Player>().GetComponent<Stats>().armor;
            return;
        }

        armor = PlayerPrefs.GetFloat("armor");
    }

    public static void SaveDamageFactor(float damageFactor)
    {
        PlayerPrefs.SetFloat("damageFactor", damageFactor);
        PlayerPrefs.Save();
    }

    public static void LoadDamageFactor(out float damageFactor)
    {
        if (!PlayerPrefs.HasKey("damageFactor"))
        {
            damageFactor = FindObjectOfType<Player>().GetComponent<Stats>().damageFactor;
            return;
        }

        damageFactor = PlayerPrefs.GetFloat("damageFactor");
    }

    public static void SaveEquipment(EquipmentPreset ep)
    {
        // A missing spell is written as the text "null". The key is the preset object's name, so
        // presets with equal names share one entry.
        var message = $"{ep.weapon.name};{(ep.spell_1 ? ep.spell_1.name : "null")};{(ep.spell_2 ? ep.spell_2.name : "null")};";

        PlayerPrefs.SetString(ep.name, message);
        PlayerPrefs.Save();

        print("ебать я сохранил");
    }

    public static void LoadEquipment(EquipmentPreset ep, System.Collections.Generic.List<Item> items)
    {
        if (!PlayerPrefs.HasKey(ep.name))
            return;

        var ms = PlayerPrefs.GetString(ep.name);
        var atributs = ms.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        // Because of the else-if order, an item whose name matches the weapon entry is never
        // checked against the spell entries. A slot saved as "null" is emptied first; items that
        // match nothing leave the other slots as they were.
        if (atributs[1] == "null") ep.spell_1 = null;
        if (atributs[2] == "null") ep.spell_2 = null;
        foreach (var item in items)
        {
            if (item.name == atributs[0])
                ep.weapon = (Items.Weapon)item;
            else if (item.name == atributs[1])
                ep.spell_1 = atributs[1] == "null" ? null : (Items.Spell)item;
            else if (item.name == atributs[2])
                ep.spell_2 = atributs[2] == "null" ? null : (Items.Spell)item;
        }
    }

    public static void SaveVolume(float value)
    {
        PlayerPrefs.SetFloat("volume", value);
        PlayerPrefs.Save();
    }

    public static float LoadVolume()
    {
        if (PlayerPrefs.HasKey("volume"))
            return PlayerPrefs.GetFloat("volume");

        // Volume defaults to 1 when it was never saved.
        return 1;
    }
}

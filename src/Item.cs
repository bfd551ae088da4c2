/*
 * Base shop item asset holding price, currency, level requirement and an unlocked flag kept in
 * PlayerPrefs under the asset's name, loaded whenever the asset is enabled. Buy deducts the price
 * from the matching ShopManager balance, unlocks the item, calls Select and saves. Select(Action)
 * runs the equip action only for unlocked items and always refreshes the shop slots.
 */
using UnityEngine;

public class Item : ScriptableObject
{

    /// <summary>
    /// Matches ShopManager.GetEquipment, which subclasses pass so the preset is fetched only when
    /// the equip action runs.
    /// </summary>
    public delegate EquipmentPreset Equipment();

    public AudioClip[] SoundEffect;
    public string titleName;
    public Currency currency;
    public int price;
    public int requiredLevel;
    public Sprite iconItem;

    [HideInInspector]
    public bool unlocked = false;

    public virtual void OnEnable()
    {
        LoadData();
    }

    public virtual void Select()
    {
    }

    public virtual void Select(System.Action ActionSelect)
    {
        if (unlocked)
        {
            ActionSelect();
        }
        else Debug.Log("SOSNI XYIEC");
        
        ShopManager.UpdateAllSlots();
    }

    public virtual void Buy()
    {
        switch (currency)
        {
            case Currency.Coins:

                if (ShopManager.coins >= price)
                {
                    this.unlocked = true;
                    ShopManager.coins -= price;
                    // Base Select is empty, so only subclasses that override it equip the item on
                    // purchase.
                    this.Select();
                    this.SaveData();
                }

                break;
            case Currency.Fearters:

                if (ShopManager.fearters >= price)
                {
                    this.unlocked = true;
                    ShopManager.fearters -= price;
                    this.Select();
                    this.SaveData();
                }

                break;
        }

        ShopManager.UpdateViewSlotItem(this);
    }

    public virtual string GetProperty_1() { return string.Empty; }

    public virtual void SaveData()
    {
        // Stored as the text True or False; LoadData parses it back with bool.Parse.
        PlayerPrefs.SetString(this.name, unlocked.ToString());
        PlayerPrefs.Save();
    }

    public virtual void LoadData()
    {
        Debug.Log("    ***** " + this.name);
        if (!PlayerPrefs.HasKey(this.name)) return;

        this.unlocked = bool.Parse(PlayerPrefs.GetString(this.name));
    }

    public virtual void Reset()
    {
        PlayerPrefs.DeleteKey(this.name);
        this.unlocked = false;
        PlayerPrefs.Save();
    }
}

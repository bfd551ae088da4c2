/*
 * Builds and drives the shop grid. GenerateItems sorts the item list, lays out one slot per item
 * in rows of five, and keeps the item-to-slot map only through the serialized slotsValues list.
 * Awake rebuilds the map from that list, wires each slot's buy and select buttons, loads the
 * equipment and refreshes the views. Balances are static properties backed by SaveController, and
 * the static helpers reach the scene's shop through instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Items;
using TMPro;

public class ShopManager : MonoBehaviour
{
    [Header("Экипировка")]
    [SerializeField] private EquipmentPreset equipment;
    [SerializeField] public Items.Weapon defaultWeapon;

    [Header("Ссылки на префабы и объекты")]
    [SerializeField] private Transform gridItems;
    [SerializeField] private Transform rowItems;
    [SerializeField] private Transform slotItem;
    [SerializeField] private Transform slotItemEmpty;
    [SerializeField] private Transform panelBuyBottle;
    [SerializeField] private Transform weaponProgress;
    [SerializeField] private Sprite forUnknownIcon;
    [SerializeField] public TextMeshProUGUI txtCoins;
    [SerializeField] public TextMeshProUGUI txtFearters;
    [SerializeField] private TextMeshProUGUI txtYouLevel;

    [Space(5)]
    [Header("Настройки")]
    [SerializeField] private Color colorSelect;
    [SerializeField] private Sprite[] iconsCurrency;

    [Space(5)]
    [Header("Список предметов в магазине")]
    [SerializeField] private List<Item> items = new List<Item>();
    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map is restored in Awake from
    /// slotsValues.
    /// </summary>
    [SerializeField] private Dictionary<Item, SlotItemReferenceHolder> slots = new Dictionary<Item, SlotItemReferenceHolder>();

    [SerializeField] public static ShopManager instance;

    [SerializeField][HideInInspector] List<SlotItemReferenceHolder> slotsValues;
    
    [SerializeField]
    public static int coins {
        get => SaveController.LoadCoins();
        set => SaveController.SaveCoins(value);
    }

    [SerializeField]
    public static int fearters {
        get => SaveController.LoadFearters();
        set => SaveController.SaveFearters(value);
    }

    void Awake()
    {
        instance = this;

        // Must run before UpdateAllSlots, which iterates the rebuilt map.
        DeserializeDictionarySlots();

        SaveController.LoadEquipment(equipment, items);
        UpdateAllSlots();
        UpdateCoins();
        txtYouLevel.text = "You Level: " + UpgradeSystem.level;
        foreach (var item in items)
        {
            item.LoadData();
        }
    }


    /// <summary>
    /// Assigns the weapon on the preset and saves the whole preset through SaveController.
    /// </summary>
    public static void SetWeapon(Items.Weapon weapon)
    {
        instance.equipment.weapon = weapon;
        SaveController.SaveEquipment(instance.equipment);
    }

    public void GenerateItems()
    {
        Sorting();

        int count_1 = gridItems.childCount;
        // The child count is taken once and GetChild(0) is destroyed on each pass, since
        // DestroyImmediate shifts the remaining children down.
        for (int i = 0; i < count_1; i++)
        {
            DestroyImmediate(gridItems.GetChild(0).gameObject);
        }

        slots.Clear();

        int count_2 = items.Count;

        int countRow = 0;

        Transform row = null;

        for (int i = 0; i < count_2; i++)
        {
            // A new row starts at items 0, 5, 10 and so on, so each row holds five slots.
            if (countRow * 5 <= i)
            {
                row = Instantiate(rowItems, gridItems);
                countRow++;
            }
            var slotitem = Instantiate(slotItem, row);
            var slotItemRH = slotitem.GetComponent<SlotItemReferenceHolder>();


            //Генерация панельки с покупкой бухла
            if (items[i].GetType().Equals(typeof(Items.Bottle)))
            {
                var panelBv = Instantiate(panelBuyBottle, slotItemRH.transform);
                // The picker gets its bottle and its slot holder here; BottleBuyHandler needs both
                // before its first update.
                panelBv.GetComponent<BottleBuyHandler>().bottle = (Items.Bottle)items[i];
                panelBv.GetComponent<BottleBuyHandler>().sirh = slotItemRH;
            }

            //Генерация панели с текущим состоянием оружия
            else if (items[i].GetType().Equals(typeof(Items.Weapon)))
            {
                var prBar = Instantiate(weaponProgress, slotItemRH.transform);
                prBar.GetComponent<ProgressBarWeapon>().weapon = (Items.Weapon)items[i];
                // Hidden until the weapon is unlocked; UpdateAllSlots and UpdateViewSlotItem
                // switch it on.
                prBar.gameObject.SetActive(false);
                slotItemRH.weaponProgress = prBar.gameObject;
            }

            if (items[i].titleName.Length > 0)
            {
                slotItemRH.titleName.text = items[i].titleName;
            }
            else
            {
                slotItemRH.titleName.text = "unknown";
                Debug.Log("У предмета: "+ items[i] + " нет названия");
            }

            if (items[i].iconItem)
            {
                slotItemRH.icon.sprite = items[i].iconItem;
            }
            else
            {
                slotItemRH.icon.sprite = forUnknownIcon;
                Debug.Log("У предмета: "+ items[i] + " нет иконки");
            }

            slotItemRH.price.text = items[i].price.ToString();

            // The first currency icon is used for coins and the second for any other currency.
            slotItemRH.SetIconCurrency(items[i].currency == Currency.Coins ? iconsCurrency[0] : iconsCurrency[1]);

            slotItemRH.property_1.text = items[i].GetProperty_1();

            // Free items are unlocked and saved as soon as the grid is built.
            if (items[i].price == 0)
            {
                items[i].unlocked = true;
                items[i].SaveData();
            }

            try
            {
                // Adding the same item twice throws; the error is logged, and the extra slot stays
                // in the grid without a map entry.
                slots.Add(items[i], slotItemRH);

            }
            catch (Exception)
            {
                Debug.LogError($"{items[i]} -------------- такой предмет уже существует !!!!!!!!!!!");
            }
        }

        SerializeDictionarySlots();

        // Pads the last row with empty slots: 7 items make 2 rows, so 3 empty slots are added.
        int count_3 = (countRow * 5) - count_2;

        for (int i = 0; i < count_3; i++)
        {
            Instantiate(slotItemEmpty, row);
        }

    }

    void Sorting()
    {
        RequiredLevelComparer comparer = new RequiredLevelComparer();
        items.Sort(comparer);
    }

    public static void UpdateViewSlotItem(Item item)
    {
        if (item.unlocked)
        {
            // Hides the buy button for unlocked items; locked items are left unchanged.
            instance.slots[item].button.gameObject.SetActive(false);
            if (item.GetType().Equals(typeof(Items.Weapon)))
            {
                instance.slots[item].weaponProgress.SetActive(true);
            }
        }
    }

    public static void UpdateAllSlots()
    {
        foreach (var item in instance.slots)
        {
            if (item.Key.unlocked)
            {
                item.Value.button.gameObject.SetActive(false);
                if (item.Key.GetType().Equals(typeof(Items.Weapon)))
                {
                    instance.slots[item.Key].weaponProgress.SetActive(true);
                }

                if (instance.equipment.weapon == item.Key || instance.equipment.spell_1 == item.Key || instance.equipment.spell_2 == item.Key)
                {
                    // The white check fires GlowOn only when a slot first becomes selected, not on
                    // every refresh.
                    if (item.Value.GetImageSlot().color == Color.white)
                    {
                        item.Value.GetImageSlot().color = instance.colorSelect;
                        item.Value.animator.SetTrigger("GlowOn");
                    }
                }
                else
                {
                    item.Value.GetImageSlot().color = Color.white;
                    item.Value.animator.SetTrigger("GlowOff");
                }
            }
        }
    }

    public static EquipmentPreset GetEquipment()
    {
        return instance.equipment;
    }

    public static void SetItem(System.Action actionSet)
    {
        // Runs the action immediately; nothing is queued.
        actionSet();
    }

    public static List<Item> GetItems()
    {
        // Returns the live list, so changes made by callers affect the shop.
        return instance.items;
    }

    public static void UpdateCoins()
    {
        // instance is unset in scenes without a shop, where only the log runs.
        if (instance)
        {
            instance.txtCoins.text = coins.ToString();
            instance.txtFearters.text = fearters.ToString();
        }
        else Debug.Log("-=| Не выбран магазин, но если ты на карте, то похуй |=-");
    }

    void SerializeDictionarySlots()
    {
        slotsValues.Clear();

        foreach (var item in slots.Values)
        {
            slotsValues.Add(item);
        }
    }

    void DeserializeDictionarySlots()
    {
        // Pairs items[i] with slotsValues[i], so items must still be in the order GenerateItems
        // left them. The buy button calls Buy, and the slot's own Button calls Select.
        for (int i = 0; i < slotsValues.Count; i++)
        {
            slots.Add(items[i], slotsValues[i]);
            slotsValues[i].button.onClick.AddListener(items[i].Buy);
            slotsValues[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(items[i].Select);
        }
    }
}

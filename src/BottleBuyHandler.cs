/*
 * Keeps a quantity picker for one bottle in the shop and shows the total price. Every enabled
 * picker registers itself in a static list, so Bottle.Buy can find the picker for its bottle.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BottleBuyHandler : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtCountBottle;

    static List<BottleBuyHandler> buyHandlers = new List<BottleBuyHandler>();

    [HideInInspector] public Items.Bottle bottle;
    [HideInInspector] public SlotItemReferenceHolder sirh;
    [HideInInspector] public int count = 1;

    void OnEnable()
    {
        buyHandlers.Add(this);
    }

    /// <summary>
    /// Linear search by bottle reference; returns the first match, or null when no enabled picker
    /// holds that bottle.
    /// </summary>
    public static BottleBuyHandler GetHandler(Items.Bottle bottle)
    {
        foreach (var item in buyHandlers)
        {
            if (item.bottle == bottle)
            {
                return item;
            }
        }
        return null;
    }

    public void AddBottle()
    {
        count++;
        UpdateView();
    }

    public void SubBottle()
    {
        if (count > 1)
        {
            count--;
        }
        UpdateView();
    }

    public void Reset()
    {
        count = 1;
        UpdateView();
    }

    void UpdateView()
    {
        // Shows the total for the chosen quantity, e.g. price 20 and count 3 shows 60; sirh must
        // be assigned before the first update.
        sirh.price.text = (bottle.price * count).ToString();
        txtCountBottle.text = count.ToString();
    }

    void OnDisable()
    {
        buyHandlers.Remove(this);
    }
}

/*
 * Holds references to one shop slot's UI parts, so ShopManager and BottleBuyHandler can fill them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SlotItemReferenceHolder : MonoBehaviour
{
    public Button button;
    public Text price;
    public TextMeshProUGUI titleName;
    public TextMeshProUGUI property_1; 
    public Image icon;
    public Image iconCurrency;
    public Animator animator;

    [Header("Только Для Оружия")]
    [SerializeField] public GameObject weaponProgress;

    /// <summary>
    /// Looks up the Image on the slot itself on each call; its color marks selection.
    /// </summary>
    public Image GetImageSlot()
    {
        return GetComponent<Image>();
    }

    public void SetIconCurrency(Sprite icon)
    {
        iconCurrency.sprite = icon;
    }
}

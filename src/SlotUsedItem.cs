/*
 * References to one equipped-item slot's icon, glow and animator, plus a count text for bottles.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotUsedItem : MonoBehaviour
{
    [Header("Ссылки на дочерние объекты")]
    public Image icon;
    public Image glow;
    public Animator animator;

    [Header("Только для Бухла")]
    public Text txtCount;
}

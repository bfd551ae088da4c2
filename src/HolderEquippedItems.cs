/*
 * Shows the equipped weapon, two spells and bottle in their in-game slots, read from an
 * EquipmentPreset asset. Start stores this component in a static field and fills every slot. The
 * static setters then update a slot through that field, so they work only after Start has run on
 * one instance. Missing icons fall back to iconEmpty, and the glow Image is toggled alongside
 * Animator triggers.
 */
using Items;
using UnityEngine;
using UnityEngine.UI;

public class HolderEquippedItems : MonoBehaviour
{
    [SerializeField] private EquipmentPreset equipment;
    [SerializeField] private Sprite iconEmpty;

    [Header("Слоты для Юземых предметов")]
    [SerializeField] private SlotUsedItem slotWeapon;
    [SerializeField] private SlotUsedItem slotSpell_1;
    [SerializeField] private SlotUsedItem slotSpell_2;
    [SerializeField] private SlotUsedItem slotBottle;

    public static HolderEquippedItems instance;

    void Start()
    {
        instance = this;

        SetWeapon();
        // The implicit Unity object test makes the glow true only when a spell is assigned.
        SetSpell_1(equipment.spell_1, equipment.spell_1 ? true : false);
        SetSpell_2(equipment.spell_2, equipment.spell_2 ? true : false);
        SetBottle(equipment.bottle);
    }

    public static void SetWeapon()
    {
        instance.slotWeapon.icon.sprite = (instance.equipment.weapon.iconItem) ? instance.equipment.weapon.iconItem : instance.iconEmpty;

        instance.slotWeapon.glow.enabled = true;
        instance.slotWeapon.animator.SetTrigger("GlowOn");
    }

    /// <summary>
    /// A null spell shows the empty icon; glow defaults to off, so callers pass true to highlight
    /// the slot.
    /// </summary>
    public static void SetSpell_1(Items.Spell spell, bool enabledGlow = false)
    {
        if (spell == null)
        {
            instance.slotSpell_1.icon.sprite = instance.iconEmpty;
        }
        else
        {
            instance.slotSpell_1.icon.sprite = (spell.iconItem) ? spell.iconItem : instance.iconEmpty;
        }

        instance.slotSpell_1.glow.enabled = enabledGlow;
        instance.slotSpell_1.animator.SetTrigger(enabledGlow ? "GlowOn" : "GlowOff");
    }

    public static void SetSpell_2(Items.Spell spell, bool enabledGlow = false)
    {
        if (spell == null)
        {
            instance.slotSpell_2.icon.sprite = instance.iconEmpty;
        }
        else
        {
            instance.slotSpell_2.icon.sprite = (spell.iconItem) ? spell.iconItem : instance.iconEmpty;
        }

        instance.slotSpell_2.glow.enabled = enabledGlow;
        instance.slotSpell_2.animator.SetTrigger(enabledGlow ? "GlowOn" : "GlowOff");
    }

    public static void SetBottle(Items.Bottle bottle)
    {
        // Requires a non-null bottle; the count text reads like x3 for three bottles.
        instance.slotBottle.icon.sprite = bottle.iconItem;
        instance.slotBottle.txtCount.text = "x" + bottle.count.ToString();

        instance.slotBottle.animator.SetTrigger("GlowOn");
    }
}

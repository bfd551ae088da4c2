/*
 * Preset asset holding a weapon, two spell slots and a bottle. Equip applies them to a Player:
 * EquipWeaponAnimator installs the weapon's controller behind the player's override controller,
 * then the weapon sprite is set and the weapon spell and spell prefabs are instantiated under the
 * player's WeaponSpell and Spells children. Spell clips fill the override slots "Void 1" and "Void
 * 2", and an empty spell slot clears its clip. SetWeapon and SetSpell update HolderEquippedItems
 * and save the preset through SaveController.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Stickman Reaper/Equipment", fileName = "New Preset")]
public class EquipmentPreset : ScriptableObject
{
    [Space(8)][Header("-= НАБОР ЭКИПИРОВКИ =-")]
    public Items.Weapon weapon;
    public Items.Spell spell_1;
    public Items.Spell spell_2;
    public Items.Bottle bottle;

    public void Equip(Player player)
    {
        EquipWeaponAnimator(weapon, player);
        // evolutionLvl is 1-based, so level 1 uses index 0 of the sprite and controller arrays.
        player.currentWeapon.SetWeaponSprite( weapon.sprites[weapon.evolutionLvl-1]);
        GameObject weaponSpell = weapon.Weaponspell;
        Transform weaponSpellTransform = player.transform.Find("WeaponSpell");
        Instantiate(weaponSpell, weaponSpellTransform);
        // Renaming child 0 assumes the new instance is the first child of WeaponSpell.
        weaponSpellTransform.GetChild(0).name = weaponSpell.name;


        Transform spellTransforn = player.transform.Find("Spells");
        if (spell_1)
        {
            Instantiate(spell_1.spell, spellTransforn);
            spellTransforn.GetChild(0).name = spell_1.spell.name;
            player.animatorOverrideController["Void 1"] = spell_1.spellClip;
        }
        else
            player.animatorOverrideController["Void 1"] = null;

        if (spell_2)
        {
            Instantiate(spell_2.spell, spellTransforn);
            // The second spell is renamed as the last child, because it was just appended after
            // any first spell.
            spellTransforn.GetChild(spellTransforn.childCount - 1).name = spell_2.spell.name;
            player.animatorOverrideController["Void 2"] = spell_2.spellClip;
        }
        else
            player.animatorOverrideController["Void 2"] = null;
    }

    public static void EquipWeaponAnimator(Items.Weapon weapon, Player player)
    {
        Animator anim = player.GetComponent<Animator>();
        player.currentWeapon.weaponDamage = weapon.damage;
        anim.runtimeAnimatorController = weapon.runtimeAnimator[weapon.evolutionLvl - 1];
        player.currentWeapon.itemWeapon = weapon;
        // The weapon's controller becomes the base of the override controller, which then replaces
        // it on the Animator, so the spell clip overrides apply on top of the weapon animations.
        player.animatorOverrideController.runtimeAnimatorController = anim.runtimeAnimatorController;
        player.animatorOverrideController.name = anim.runtimeAnimatorController.name;
        anim.runtimeAnimatorController = player.animatorOverrideController;
        if (anim.runtimeAnimatorController.name != "Custom")
            player.animatorName = anim.runtimeAnimatorController.name;
    }

    public void SetWeapon(Items.Weapon weapon)
    {
        this.weapon = weapon;
        HolderEquippedItems.SetWeapon();
        SaveController.SaveEquipment(this);
    }

    public void SetSpell(Items.Spell spell)
    {
        // Passing an equipped spell unequips it. Otherwise the spell fills the first empty slot;
        // if both slots are full nothing changes, but the preset is still saved.
        if (spell == spell_1)
        {
            spell_1 = null;
            HolderEquippedItems.SetSpell_1(null, false);
        }
        else if (spell == spell_2)
        {
            spell_2 = null;
            HolderEquippedItems.SetSpell_2(null, false);
        }
        else if (spell_1 == null)
        {
            spell_1 = spell;
            HolderEquippedItems.SetSpell_1(spell_1, true);
        }
        else if (spell_2 == null)
        {
            spell_2 = spell;
            HolderEquippedItems.SetSpell_2(spell_2, true);
        }
        SaveController.SaveEquipment(this);
    }

    public void AddBottle(int countBuyedBottle)
    {
        // Unlike the other setters, AddBottle does not save the preset.
        bottle.count += countBuyedBottle;
        HolderEquippedItems.SetBottle(bottle);
    }

}

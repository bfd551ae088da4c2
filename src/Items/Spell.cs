/*
 * Spell item that, when selected while unlocked, sets itself on the equipment preset through the
 * preset's SetSpell; its first shop property shows the cooldown.
 */
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(fileName = "New Spell", menuName = "Stickman Reaper/Spell")]
    public class Spell : Item
    {

        [Header("Свойства Супер-удара")]
        public GameObject spell;
        public AnimationClip spellClip;
        [Range(0, 59)]
        public int SpellColDown;

        public override void Select()
        {

            base.Select(() =>
            {
                SetSpell(ShopManager.GetEquipment);
            });
        }


        public override string GetProperty_1() {
            return "Cooldown:" + this.SpellColDown;
        }

        void SetSpell(Equipment equipment)
        {
            ShopManager.SetItem(() =>
            {
                equipment().SetSpell(this);
            });
        }

        public override void Reset()
        {
            base.Reset();
            // Rewrites the key right after base.Reset deletes it, so the key then holds False.
            SaveData();
        }
    }
}

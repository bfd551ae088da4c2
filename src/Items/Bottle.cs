/*
 * Consumable bottle item whose stock count is saved together with the unlocked flag as one string
 * such as True;3. Buying takes the quantity from the enabled BottleBuyHandler for this bottle,
 * charges price times that quantity in coins and adds the bottles to the equipment preset.
 */
using UnityEngine;

namespace Items
{
    [CreateAssetMenu(fileName = "Bottle", menuName = "Stickman Reaper/Bottle")]
    public class Bottle : Item
    {

        public int count;
        public float regenerationPercent;

        public override void Buy()
        {
            var handler = BottleBuyHandler.GetHandler(this);
            // With price 20 and quantity 3 the purchase needs at least 60 coins; otherwise nothing
            // changes.
            if (ShopManager.coins >= price * handler.count)
            {
                ShopManager.coins -= price * handler.count;

                ShopManager.GetEquipment().AddBottle(handler.count);

                // Sets the picker back to one bottle and refreshes its price text.
                handler.Reset();

                SaveData();
            }
        }

        public void Use(Player player)
        {
            player.AddHp(this.regenerationPercent);

            SaveData();
        }

        public override void SaveData()
        {
            string str = string.Format("{0};{1}", unlocked.ToString(), count.ToString());
            PlayerPrefs.SetString(this.name, str);
            PlayerPrefs.Save();
        }

        public override void LoadData()
        {
            if (!PlayerPrefs.HasKey(this.name)) return;
            string str = PlayerPrefs.GetString(this.name);
            string[] strArray = str.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            unlocked = bool.Parse(strArray[0]);
            count = int.Parse(strArray[1]);
        }

        public override void Reset()
        {
            base.Reset();
            count = 0;
        }
    }
}

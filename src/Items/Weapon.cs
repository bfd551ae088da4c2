/*
 * Weapon item with damage, per-stage sprites and animators, and a levelling state of experience,
 * level and evolution stage, saved under the asset's name as unlocked;level;exp;evolution.
 * Selecting an unlocked weapon equips it on the preset. AddExp raises the level and, every
 * countLvlToNextEvolution levels, the evolution stage up to three, calling evolutionProcess with
 * the weapon on each stage change.
 */
using UnityEngine;
using System;

namespace Items
{
    [CreateAssetMenu(fileName = "Weapon", menuName = "Stickman Reaper/Weapon")]
    public class Weapon : Item
    {
        [Range(1,3)]
        public int evolutionLvl = 1;
        [Space(8)]
        [Header("Свойства Оружия")]
        public float damage;
        public Sprite[] sprites;
        public RuntimeAnimatorController[] runtimeAnimator = new RuntimeAnimatorController[3];
        public GameObject Weaponspell;
        public AudioClip WeaponSpellMainSound; 
        [Range(0,59)]
        public int SpellColDown;

        [Tooltip("Требуется опыта до следующего уровня * level")]
        public int expToNextLevel = 10;
        [Header("Инфо")]
        public float exp = 0;
        public int countLvlToNextEvolution = 3;
        public int currentLvl = 1;

        public override void Select()
        {

            base.Select(() =>
            {
                SetWeapon(ShopManager.GetEquipment);
            });

        }
        public override string GetProperty_1()
        {
            return "Damage:" + this.damage.ToString();
        }

        void SetWeapon(Equipment equipment)
        {
            ShopManager.SetItem(() =>
            {
                equipment().SetWeapon(this);
            });
        }

        /// <summary>
        /// Levels up at most once per call. With level 1, expToNextLevel 10 and exp 8, adding 5
        /// gives 13, which exceeds 10, so exp becomes 3 and the level becomes 2. The stage rises
        /// when the level passes stage times countLvlToNextEvolution: with 3, stage 1 becomes 2 at
        /// level 4 and stage 3 at level 7.
        /// </summary>
        public void AddExp(float exp, Action<Weapon> evolutionProcess)
        {
            this.exp += exp;
            if (this.exp > this.currentLvl * this.expToNextLevel)
            {
                this.exp -= this.currentLvl * this.expToNextLevel;
                this.currentLvl++;

                if (currentLvl > evolutionLvl * this.countLvlToNextEvolution && evolutionLvl < 3)
                {
                    evolutionLvl++;

                    evolutionProcess(this);
                }
            }

            this.SaveData();
        }

        public override void SaveData()
        {
            string str = string.Format("{0};{1};{2};{3}", unlocked.ToString(), currentLvl.ToString(), exp.ToString(), evolutionLvl.ToString());
            PlayerPrefs.SetString(this.name, str);
            PlayerPrefs.Save();
        }

        public override void LoadData()
        {
            if (!PlayerPrefs.HasKey(this.name)) return;
            string str = PlayerPrefs.GetString(this.name);
            string[] strArray = str.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            unlocked = bool.Parse(strArray[0]);
            // Fields are read by position, so their order must match SaveData.
            currentLvl = int.Parse(strArray[1]);
            exp = float.Parse(strArray[2]);
            evolutionLvl = int.Parse(strArray[3]);
        }

        public override void Reset()
        {
            base.Reset();
            this.currentLvl = 1;
            this.exp = 0;
            this.evolutionLvl = 1;
        }
    }
}

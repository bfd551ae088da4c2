/*
 * Shows a weapon's level and experience fill in its shop slot, or MAX LEVEL once its evolution
 * stage reaches three.
 */
using Items;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarWeapon : MonoBehaviour
{
    public Items.Weapon weapon;

    [SerializeField] private TextMeshProUGUI txtLevel;
    [SerializeField] private Image fillBar;

    void Start()
    {
        if (weapon.evolutionLvl < 3)
        {
            txtLevel.text = "Level:" + weapon.currentLvl;
            // With exp 5, expToNextLevel 10 and level 1, the bar is half full.
            fillBar.fillAmount = weapon.exp / (weapon.expToNextLevel * weapon.currentLvl);
        }
        else
        {
            txtLevel.text = "MAX LEVEL";
            fillBar.fillAmount = 1;
        }
    }
}

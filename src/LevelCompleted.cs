/*
 * When the level-complete panel is enabled, it shows the map's rewards, banks them and saves. It
 * moves coins and experience from Map into UpgradeSystem and ShopManager, marks the map completed,
 * opens the next map and writes the save. The two fill bars compare experience before and after
 * the award. Restart and LoadMaps count sessions for ads before loading a scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelCompleted : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtEarnedCoins;
    [SerializeField] private TextMeshProUGUI txtEarnedFearter;
    [SerializeField] private TextMeshProUGUI txtExperience;
    [SerializeField] private TextMeshProUGUI txtDestroyedEnemies;
    [SerializeField] private TextMeshProUGUI txtLevel;
    [SerializeField] private Image fillBarOrigin;
    [SerializeField] private Image fillBarNew;

    private void OnEnable()
    {
        txtEarnedCoins.text = Map.coinsOnMap.ToString();
        if(txtEarnedFearter)
            txtEarnedFearter.text = Map.fearterOnMap.ToString();

        var bonus_exp = 0;
        // The bonus is read before isFinished is set below, so it only counts on the first
        // completion of the map.
        if (!Map.isFinished)
            bonus_exp = Map.bonus_exp;

        txtDestroyedEnemies.text = "Destroyed Enemies:" + PullOfDeath.DeathForAllTime;

        // This is the share of the current level's experience before the award, e.g. 40 of 100
        // gives 0.4.
        var expOrigin = (1.0f / UpgradeSystem.GetNeedExpToLevelUp()) * UpgradeSystem.exp;
        fillBarOrigin.fillAmount = expOrigin;

        var originLvl = UpgradeSystem.level;

        if (!Map.IsInfinity())
            txtExperience.text = "Experience:" + (Map.expOnMap + bonus_exp);

        //Сохраняем информацию в систему прокачки
        UpgradeSystem.AddExp(Map.expOnMap + bonus_exp);

        if (!Map.isFinished)
        {
            Map.isFinished = true;

            SaveController.completedMaps[Map.instance.GetMapIndex()] = true;
        }

        //Сохраняем валюту
        ShopManager.coins += Map.coinsOnMap;
        ShopManager.fearters += Map.fearterOnMap;

        // The share is read again after AddExp, so 40 + 30 of 100 gives 0.7 on the new bar.
        var expCur = (1.0f / UpgradeSystem.GetNeedExpToLevelUp()) * UpgradeSystem.exp;
        fillBarNew.fillAmount = expCur;

        // If the level changed, the old share belongs to the previous level, so the origin bar
        // starts empty.
        if (originLvl != UpgradeSystem.level)
        {
            fillBarOrigin.fillAmount = 0.0f;
        }

        txtLevel.text = "Level: " + UpgradeSystem.level;

        FindObjectOfType<Map>().OpenNextMap();

        SaveController.SaveData();  //Save after winning
    }

    public void Restart()
    {
        Advertising.countSession++;
        // Ads start once the counter passes 3.
        if (Advertising.countSession > 3)
        {
            Advertising.ShowAds();
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadMaps()
    {	
        Advertising.countSession++;
        if (Advertising.countSession > 3)
        {
            Advertising.ShowAds();
        }
        SceneManager.LoadScene("Menu");
        // The static is set before the menu's Start reads it, because LoadScene finishes on a
        // later frame.
        MainMenu.startState = "Maps";
    }
}

/*
 * Debug overlay that starts a loop on enable. Once per scaled second while Map.lvlActive holds,
 * the loop rewrites the Text with counts read from other systems' static fields, and only the
 * header line differs between finished and unfinished maps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class devText : MonoBehaviour
{
    public static devText Instance;
    /// <summary>
    /// Because this field is static, it keeps pointing at the Text of the last devText whose Start
    /// ran.
    /// </summary>
    private static Text thisText;

    [SerializeField]
    private PullOfDeath deth;

    private int exp;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        thisText = GetComponent<Text>();
    }

    private void OnEnable()
    {
        StartCoroutine(ShowMessage());
    }

    private IEnumerator ShowMessage()
    {
        while (Map.lvlActive)
        {
            // The wait comes before the first write, so Start has already cached thisText by then.
            // The loop ends once lvlActive is false and restarts on the next enable.
            yield return new WaitForSeconds(1f);

            if (!Map.isFinished)
            {
                thisText.text = $" Не пройдено  " +
                                $"\nВрaгов " + Battleground.Child +
                                $"\nУбито " + PullOfDeath.DeathForAllTime +
                                $"\nТвупов на сцене " + PullOfDeath.bodys +
                                $"\nВ очереди " + NewSpawnerController.AllCurrentEnemies +
                                $"\nУровень игрока " + UpgradeSystem.level +
                                $"\nОпыт " + UpgradeSystem.exp;
            }
            else
            {
                thisText.text =  $"Пройдено  " +
                                 $"\nВрaгов " + Battleground.Child +
                                 $"\nУбито " + PullOfDeath.DeathForAllTime +
                                 $"\nТвупов на сцене " + PullOfDeath.bodys +
                                 $"\nВ очереди " + NewSpawnerController.AllCurrentEnemies +
                                 $"\nУровень игрока " + UpgradeSystem.level +
                                 $"\nОпыт " + UpgradeSystem.exp;
            }
        }
    }
}

/*
 * Gives one upgradable property the + and − buttons that spend and refund learning points held by
 * UpgradeSystem. Each component counts the points it has spent, so it can refund only those. When
 * points run out, an event disables the Add buttons of every property, and any refund raises an
 * event that enables them again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradableProperty : MonoBehaviour
{
    [SerializeField] private Property property;
    [SerializeField] private float step;

    [SerializeField] private TextMeshProUGUI txtAmount;
    [SerializeField] private Button btnAdd;
    [SerializeField] private Button btnSub;

    private UpgradeSystem upgradeSys;

    /// <summary>
    /// Counts the points spent on this property only; Sub is enabled only while this is above zero.
    /// </summary>
    private int usedLearningPoints;

    private void Start()
    {
        upgradeSys = FindObjectOfType<UpgradeSystem>();

        UpdateView();
    }

    public void Add()
    {
        // Nothing happens without a point, e.g. with step 0.1, a value of 1.2 becomes 1.3.
        if (upgradeSys.learningPoints > 0)
        {
            upgradeSys.learningPoints--;
            usedLearningPoints++;
            upgradeSys.UpgradeProperty(property, step);
            UpdateView();

            btnSub.interactable = true;

            // Spending the last point tells every property to disable its Add button.
            if (upgradeSys.learningPoints == 0)
            {
                EventSystem.TriggerEvent(EventKey.LearningPointsEnded);
            }
        }
    }

    /// <summary>
    /// A refund makes at least one point available, so all Add buttons are re-enabled.
    /// </summary>
    public void Sub()
    {
        usedLearningPoints--;
        upgradeSys.learningPoints++;
        EventSystem.TriggerEvent(EventKey.LearningPointsReset);

        upgradeSys.UpgradeProperty(property, -step);

        UpdateView();

        // Once this property's own spent points are back to zero, its Sub button turns off.
        if(usedLearningPoints == 0)
        {
            btnSub.interactable = false;
        }
    }

    private void UpdateView()
    {
        // Rounds to three decimals, e.g. 1.30000001 shows as 1.3.
        txtAmount.text = System.Math.Round(upgradeSys.GetValueProperty(property), 3).ToString();
    }

    private void DisableAddButtons()
    {
        btnAdd.interactable = false;
    }

    private void EnableAddButtons()
    {
        btnAdd.interactable = true;
    }

    private void OnEnable()
    {
        EventSystem.StartListening(EventKey.LearningPointsEnded, DisableAddButtons);
        EventSystem.StartListening(EventKey.LearningPointsReset, EnableAddButtons);
    }

    private void OnDisable()
    {
        EventSystem.StopListening(EventKey.LearningPointsEnded, DisableAddButtons);
        EventSystem.StopListening(EventKey.LearningPointsReset, EnableAddButtons);
    }
}

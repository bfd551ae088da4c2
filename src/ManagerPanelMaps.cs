/*
 * Builds the map-selection grid from the saved access flags, in rows of four buttons, and pads the
 * last row with empty buttons. Each button starts its numbered map scene through
 * MainMenu.StartMap, and the boss index gets a " Boss" suffix and an icon. Until a page button is
 * pressed, Update pins the scrollbar to 0. After that, a coroutine eases the scrollbar to the
 * requested value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManagerPanelMaps : MonoBehaviour
{
    [SerializeField] private Transform btn;
    [SerializeField] private Transform rowBtns;
    [SerializeField] private Transform btnEmpty;
    [SerializeField] private Scrollbar scrollbar;

    private static ManagerPanelMaps instance;
    private Coroutine smoothScrollCorout;

    /// <summary>
    /// Update runs this every frame; it holds the scroll to 0 until OnButtonNext replaces it with
    /// an empty delegate.
    /// </summary>
    private System.Action scrollLock;

    private void Start()
    {
        SaveController.LoadData();

        instance = this;

        scrollLock = () => {
            scrollbar.value = 0.0f;
        };

        int countBtn = SaveController.accessToMaps.Length;

        int countRow = 0;

        Transform row = null;

        for (int i = 0; i < countBtn; i++)
        {
            // A new row is created at i = 0, 4, 8 and so on, so 10 maps give 3 rows.
            if (countRow * 4 <= i)
            {
                row = Instantiate(rowBtns, transform);

                countRow++;
            }

            var btnMap = Instantiate(btn, row);

            // This reaches the button just created, by row and column, and enables it only if its
            // map is unlocked.
            transform.GetChild(countRow - 1).GetChild(i - (countRow - 1) * 4).GetComponent<Button>()
                .interactable = SaveController.accessToMaps[i];

            var childText = btnMap.GetChild(0).GetComponent<Text>();

            childText.text = (i + 1).ToString();
            // The map with index 0 loads the scene map1, and the boss index loads the scene "mapN
            // Boss".
            string nameMap = "map" + (i + 1);  //Названия карт по 7 порядку ('map7')

            if (i == SaveController.BOSS)
            {
                nameMap += " Boss";
            }

            // nameMap is declared inside the loop, so each listener keeps its own scene name.
            btnMap.GetComponent<Button>().onClick.AddListener(() => {
                MainMenu.StartMap(nameMap);
            });

            if (i == SaveController.BOSS)
            {
                var childBossIcon = btnMap.GetChild(1);
                childBossIcon.gameObject.SetActive(true);
            }
        }

        //Лепим недостающие столбцы
        var needWholeRow = countRow * 4 - countBtn;
        // With 10 maps in 3 rows, 12 − 10 = 2 empty buttons fill the last row.
        for (int i = 0; i < needWholeRow; i++)
        {
            Instantiate(btnEmpty, row);
        }
    }

    private void Update()
    {
        scrollLock();
    }

    public void OnButtonNext(float value)
    {
        // Starting a new ease stops any earlier one, so two coroutines never fight over the
        // scrollbar.
        scrollLock = delegate {}; //Отключаем запрет скролинга

        if (smoothScrollCorout != null)
        {
            StopCoroutine(smoothScrollCorout);
        }

        smoothScrollCorout = StartCoroutine(SmoothLeaf(value));
    }

    public static void MoveScroll(float value)
    {
        if (instance) instance.OnButtonNext(value);
    }

    IEnumerator SmoothLeaf(float targetValue)
    {
        float velocity = 0.0f;                            //Velocity сохраняет состояние

        while (Mathf.Abs(scrollbar.value - targetValue) > 0.001f)
        {
            // velocity is kept between frames for SmoothDamp, and the loop ends once the value is
            // within 0.001 of the target.
            scrollbar.value = Mathf.SmoothDamp(scrollbar.value, targetValue, ref velocity, Time.deltaTime * 10);

            yield return null;
        }
    }
}

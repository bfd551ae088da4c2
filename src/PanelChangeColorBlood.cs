/*
 * Opens a blood colour picker with one button per colour set and slows the game to a fiftieth of
 * its speed while it is open. Choosing a set gives every listed particle system a start colour
 * range between two different random colours from that set. The panel then deactivates, and
 * OnDisable restores the saved time settings and destroys the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelChangeColorBlood: MonoBehaviour
{
    [SerializeField] private ColorBloodHolder colorBlood;
    [SerializeField] private List<ParticleSystem> bloods;
    [SerializeField] private GameObject btnSelectColor;
    [SerializeField] private Transform btnGroup;

    private float originTimeScale;
    private float originFixedDeltaTime;

    private void Start()
    {
        //Save origin TimeScale
        originTimeScale = Time.timeScale;
        originFixedDeltaTime = Time.fixedDeltaTime;
        //Disable TimeScale
        Time.timeScale /= 50;
        // Both values are divided by 50, so a time scale of 1 becomes 0.02, and the fixed step
        // shrinks in step with it.
        Time.fixedDeltaTime /= 50;

        var count = colorBlood.colorSets.Count;

        for (int i = 0; i < count; i++)
        {
            // Copying the loop variable gives each click handler its own set index.
            var index = i;

            var btn = Instantiate(btnSelectColor, btnGroup);

            btn.GetComponent<Button>().onClick.AddListener(
                delegate {
                    foreach (var item in bloods)
                    {
                        var main = item.main;
                        var startColor = main.startColor;

                        Color color_1, color_2;
                        // Each particle system draws its own pair of colours.
                        SetRandomTwoColor(index, out color_1, out color_2);

                        startColor.colorMin = color_1;
                        startColor.colorMax = color_2;

                        main.startColor = startColor;

                        // Deactivating runs OnDisable at once, and Destroy only takes effect
                        // later, so the loop still reaches every particle system.
                        gameObject.SetActive(false);

                        //Set origin TimeScale
                        Time.timeScale = originTimeScale;
                        Time.fixedDeltaTime = originFixedDeltaTime;
                    }
                });

            // The swatch shows the first colour of the set.
            btn.transform.GetChild(1).GetComponent<Image>().color = colorBlood.colorSets[i].colors[0];
        }
    }

    private void SetRandomTwoColor(int index, out Color color_1, out Color color_2)
    {
        //first color
        var randomIndex = Random.Range(0, colorBlood.colorSets[index].colors.Length);
        color_1 = colorBlood.colorSets[index].colors[randomIndex];
        color_2 = color_1;
        //second color
        while(color_1 == color_2 && colorBlood.colorSets[index].colors.Distinct().Count() > 1)   //check dublicate
        {
            // A new colour is drawn until it differs from the first one; a set with no other colour
            // keeps the first one twice.
            randomIndex = Random.Range(0, colorBlood.colorSets[index].colors.Length);
            color_2 = colorBlood.colorSets[index].colors[randomIndex];
        }
    }

    /// <summary>
    /// Restores the saved time settings when the panel closes by any route, then removes the panel.
    /// </summary>
    private void OnDisable()
    {
        Time.timeScale = originTimeScale;
        Time.fixedDeltaTime = originFixedDeltaTime;

        Destroy(gameObject);
    }
}

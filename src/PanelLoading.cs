/*
 * Hides every loading tooltip under the holder and then shows one chosen at random.
 */
using UnityEngine;

public class PanelLoading : MonoBehaviour
{
    [SerializeField] private Transform holderTolltips;

    private void Start()
    {
        for (int i = 0; i < holderTolltips.childCount; i++)
        {
            holderTolltips.GetChild(i).gameObject.SetActive(false);
        }

        // The upper bound is exclusive, so any child index can be chosen.
        int randomChild = Random.Range(0, holderTolltips.childCount);
        holderTolltips.GetChild(randomChild).gameObject.SetActive(true);
    }
}

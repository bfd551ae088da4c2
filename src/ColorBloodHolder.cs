/*
 * An editor-created asset that holds a list of named color sets, each an array of colors.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Blood Color", menuName = "Stickman Reaper/Blood Color")]
public class ColorBloodHolder : ScriptableObject {

    [System.Serializable]
    public class ColorSet
    {
        public string name;
        public Color[] colors;
    }

    public List<ColorSet> colorSets;

}

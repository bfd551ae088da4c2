/*
 * Holds one shared main volume value, starting at full volume.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SoundController //контроллер
{
    public static float mainVolume = 1.0f;

}

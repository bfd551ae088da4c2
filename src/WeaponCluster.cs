/*
 * Holds an animator and a spell object set in the inspector.
 */
using UnityEngine;

public class WeaponCluster : MonoBehaviour {

    public Animator WeaponAnimator;
    public GameObject Spell;

}

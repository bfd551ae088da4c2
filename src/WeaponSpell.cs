/*
 * A spell weapon that plays its sound on hitting an Enemy, if a SoundManager instance exists.
 */
using UnityEngine;

public class WeaponSpell : Weapon
{
    public AudioClip soundEffect;

    public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Enemy>() && SoundManager.instance)
        {
            SoundManager.instance.PlaySingle(soundEffect);
        }
    }
}

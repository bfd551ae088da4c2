/*
 * Forwards Shot to the assigned bullet's WeapBack, and lets callers remove the gun's GameObject.
 */
using UnityEngine;

public class NewGun : MonoBehaviour {

    [SerializeField]
    EnemyBullet bullet;

   public void Shot()
    {
         bullet.WeapBack();
    }

    public void WeaponDestrouy()
    {
      
       Destroy(this.gameObject);
    }
}

/*
 * Carries the experience and coin rewards of a destroyed enemy, with a weapon experience value
 * that defaults to 1.
 */
using UnityEngine;
public class EnemyDestroyedEventData {
	public int exp;
	public int coins;
	public int expWeapon = 1;

	public EnemyDestroyedEventData (int Exp, int Coins) {
		exp = Exp;
		coins = Coins;
	}
}

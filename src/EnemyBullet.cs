/*
 * Enemy projectile that, on touching a Player-tagged object, raises DamageOnPlayer with its
 * damage, then disables its collider and makes its sprite fully transparent so it cannot hit again
 * until WeapBack restores both for reuse.
 */
using UnityEngine;

/// <summary>
/// Базовый класс для снарядов из дистанционного оружия врагов
/// </summary>
public class EnemyBullet : MonoBehaviour
{
	public float damage;
	public float speed;
	public CircleCollider2D my_collider;
	private SpriteRenderer render;
	void Awake()
	{
		render = GetComponent<SpriteRenderer>();
		my_collider = GetComponent<CircleCollider2D>();
	}
	void OnCollisionEnter2D(Collision2D collision)
	{
		//Отправка эвента нанесения урона игроку
		if (collision.gameObject.tag == "Player")
		{
			EventSystem.TriggerEvent(EventKey.DamageOnPlayer, damage);
			print("Daage on Player " + damage);
			my_collider.enabled = false;
			Color color = render.color;
			color.a = 0;
			render.color = color;
		}
	}
	public void WeapBack()
	{
		try
		{
			my_collider.enabled = true;
			Color color = render.color;
			color.a = 1;
			render.color = color;
		}
		catch (System.Exception)
		{
			print("enemyWeapon is missing ");
		}
	}
}

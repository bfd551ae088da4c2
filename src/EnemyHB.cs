/*
 * Shrinks a boss health bar on each DamageOnBoss event to the static Enemy's health over its
 * starting health, moving it so its left edge stays put.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHB : MonoBehaviour
{
	public static Enemy Enemy;

	[SerializeField] private Image bar;

	private float sizeX;

	private void Start()
	{
		sizeX = bar.rectTransform.rect.width;
		// Only 92% of the width is used, so a width of 100 becomes 92.
		sizeX -= sizeX * 0.08f;
	}

	private void SetValue()
	{
		var valueInPercent = Enemy.stat.healtPoint / Enemy.StartHp;

		var newSizeX = sizeX * valueInPercent;

		bar.rectTransform.sizeDelta = new Vector2(newSizeX - sizeX, 0);
		bar.rectTransform.anchoredPosition = new Vector2((newSizeX - sizeX) / 2, 0);
	}

	private void OnEnable()
	{
		EventSystem.StartListening(EventKey.DamageOnBoss, SetValue);
	}

	private void OnDisable()
	{
		EventSystem.StopListening(EventKey.DamageOnBoss, SetValue);
	}
}

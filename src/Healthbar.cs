/*
 * Shrinks a bar image to show the player's current health as a share of maximum health, redrawn
 * whenever a damage or regeneration event fires. Start caches the usable bar width, the Player and
 * its Stats, and SetValue takes the health from the Player component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{

	[SerializeField] private Image bar;

	private float sizeX;
	private Stats stats;
	private Player player; 
	
	private float playerHP 
	{
		get { return stats.healtPoint; }
	}

	private void Start()
	{
		// The usable width is 92% of the image width, so a 100-unit image gives sizeX 92.
		sizeX = bar.rectTransform.rect.width;
		sizeX -= sizeX * 0.08f;
		player = FindObjectOfType<Player>();
		stats = player.GetComponent<Stats>();
	}

	private void SetValue(float value)
	{
	    var valueNow = player.currentHealthPoints;
		var valueInPercent = valueNow / stats.healtPoint;

		var newSizeX = sizeX * valueInPercent;

		// At half health with sizeX 92, newSizeX is 46, so the width offset is -46 and the
		// position shifts by -23; with a centred pivot, the left edge stays in place.
		bar.rectTransform.sizeDelta = new Vector2(newSizeX - sizeX, 0);
		bar.rectTransform.anchoredPosition = new Vector2((newSizeX - sizeX) / 2, 0);
	}

	private void OnEnable()
	{
		EventSystem.StartListening<float>(EventKey.DamageOnPlayer, SetValue);
		EventSystem.StartListening<float>(EventKey.RegenHP, SetValue);
	}

	private void OnDisable()
	{
		EventSystem.StopListening<float>(EventKey.DamageOnPlayer, SetValue);
		EventSystem.StopListening<float>(EventKey.RegenHP, SetValue);
	}

}

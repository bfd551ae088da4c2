/*
 * Shrinks a rage bar image to show FinishingSystem's current rage points against the count needed
 * for rage, and shows a glow when the bar is full. It redraws on start and on every rage update
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ragebar : MonoBehaviour
{

	[SerializeField] Image bar;

	[SerializeField] GameObject glow;

	private float sizeX;

	private FinishingSystem finishingfSys;

	private float ragePoint 
	{
		get { return finishingfSys.countSoulToRage; }
	}

	private void Start()
	{
		sizeX = bar.rectTransform.rect.width;
		sizeX -= sizeX * 0.08f;
		finishingfSys = FindObjectOfType<FinishingSystem>();

		// Draws the bar at once, without waiting for the first update event.
		SetValue();
	}

	private void SetValue()
	{
	    var valueNow = FinishingSystem.ragePoint;
		// For example, 3 of 6 points gives 0.5, and the bar math is the same as the health bar's.
		var valueInPercent = valueNow / ragePoint;

		// Approximately allows for float rounding when the bar is exactly full.
		if (Mathf.Approximately(valueInPercent, 1.0f))
		{
			glow.SetActive(true);
		}
		else
		{
			glow.SetActive(false);
		}

		var newSizeX = sizeX * valueInPercent;

		bar.rectTransform.sizeDelta = new Vector2(newSizeX - sizeX, 0);
		bar.rectTransform.anchoredPosition = new Vector2((newSizeX - sizeX) / 2, 0);
	}

	private void OnEnable()
	{
		EventSystem.StartListening(EventKey.UpdateRagePoint, SetValue);
	}

	private void OnDisable()
	{
		EventSystem.StopListening(EventKey.UpdateRagePoint, SetValue);
	}

}

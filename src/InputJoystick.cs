/*
 * Turns touch presses and drags on a joystick image into a horizontal input in the range -1 to 1
 * and moves a knob child to match. A static instance is set in Start so that other code can read
 * the value through getHorizontal. Releasing the pointer or re-enabling the object zeroes the
 * input and starts an animated return of the knob to the centre.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputJoystick : MonoBehaviour, IPointerDownHandler,
    IPointerUpHandler, IDragHandler
{

    private Image arrowsImg;
    private Image joystickImg;
    private Vector2 inputVector;
    /// <summary>
    /// Holds the last joystick to run Start; getHorizontal reads from it.
    /// </summary>
    private static InputJoystick instance;

    public static float getHorizontal
    {
        get { return instance.inputVector.x; }
    }

    private Coroutine executableEffect;

    private void Start()
    {
        arrowsImg = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();
        instance = this;
    }

    private void OnEnable()
    {
        // Each enable starts with no input and glides the knob back to the centre.
        inputVector = Vector2.zero; executableEffect = EffectsHelper.Move(joystickImg, Vector3.zero, 0.1f);
    }

    public virtual void OnDrag(PointerEventData ped)
    {

        Vector2 pos;
        // Full deflection is reached at half this width from the centre.
        var width = arrowsImg.rectTransform.rect.width * 0.3f;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle
            (arrowsImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {

            pos.x = pos.x / (width); //Так двигается, так адекватно
            // For a 200-unit image, width is 60, so a touch at local x 15 gives 15/60 × 2 = 0.5,
            // and any touch beyond 30 clamps to ±1.
            inputVector = new Vector2(pos.x * 2, 0);
            inputVector.x = Mathf.Clamp(inputVector.x, -1, 1);

            // The knob moves by input × width/1.8, so at 0.5 it sits about 16.7 units from the
            // centre.
            joystickImg.rectTransform.anchoredPosition =
                new Vector2(inputVector.x * (width / 1.8f), 0); //Костыль
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
        // Stops any running return-to-centre animation so it does not pull the knob away from the
        // touch.
        EffectsHelper.BreakEffect(executableEffect);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        inputVector = Vector2.zero;
		executableEffect = EffectsHelper.Move(joystickImg, Vector3.zero, 0.1f);
    }
}

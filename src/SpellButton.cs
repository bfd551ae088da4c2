/*
 * Drives one spell button. On start it takes its icon and cooldown from the equipment preset,
 * chosen by the enum name of its slot. ColDown starts a seconds countdown in a GameTime2, shows it
 * on the label and greys out the button. At zero, CDReload restores the color, clears the label,
 * re-enables the button and resets the timer to the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpellButton : MonoBehaviour
{

    [SerializeField] [Header("-- ССЫЛКИ   --")]
    EquipmentPreset equipmentPreset;
    [SerializeField]
    Image ButtonSpellImage;
    [SerializeField]
    TextMeshProUGUI Timer;


    [Header("-- Настройка  --")]
     public ItemsEnum itemsTipe;

    Sprite uncnown;
    Sprite _lock;
    string tip;
    Sprite icon;

    int colDown;
    bool timerOn;

    Color colDownColor;
    Color normalColor;

    [HideInInspector]
    public GameTime2 timer;

    private void Start()
    {

        uncnown = Resources.Load<Sprite>("Sprites/Icons/Ebalo");

        _lock = Resources.Load<Sprite>("Sprites/Icons/_lock");

        GetInEquipment();

        timer = new GameTime2();

        // GetInEquipment has run by this point, so colDown is set before the timer is seeded.
        timer.Second  = colDown;

        colDownColor = new Color(1, 1, 1, 0.3f);
        normalColor = ButtonSpellImage.color;
    }

    void Update()
    {
        if (Time.timeScale > 0)
        {
            if (timerOn)
            {
                // Dividing by timeScale counts unscaled time. At scale 0.5, a real 0.02 s frame
                // gives deltaTime 0.01, which is divided back to 0.02. Frames at scale 0 are
                // skipped above.
                timer.OnlySecondDeleteTime(Time.deltaTime / Time.timeScale);
                Timer.text = timer.FormattedSecond();
            }

            // OnlySecondDeleteTime clamps seconds at zero, so this check fires once the countdown
            // ends.
            if (timerOn && timer.Second == 0)
            {
                CDReload();
            }
        }
    }

    void GetInEquipment()
    {
       tip =  itemsTipe.ToString();

        if (tip == "weapon")
        {
           icon =  equipmentPreset.weapon.iconItem;
           colDown = equipmentPreset.weapon.SpellColDown;

        }
        else if (tip == "spell1")
        {
            if (equipmentPreset.spell_1)
            {
                icon = equipmentPreset.spell_1.iconItem;
                colDown = equipmentPreset.spell_1.SpellColDown;

               
            }
            else
            {
                // An empty slot shows the lock icon and disables the button, and colDown stays 0.
                icon = _lock;
                this.gameObject.GetComponent<Button>().interactable = false;
             
            }
        }
        else if (tip == "spell2")
        {
            if (equipmentPreset.spell_2)
            {
                icon = equipmentPreset.spell_2.iconItem;
                colDown = equipmentPreset.spell_2.SpellColDown;

                
            }
            else
            {
                icon = _lock;
                this.gameObject.GetComponent<Button>().interactable = false;
               

            }
        }

        // A null icon, whether from an item without one or an unmatched slot name, falls back to
        // the unknown sprite.
        if (icon)
        {
            ButtonSpellImage.sprite = icon;
        }
        else { ButtonSpellImage.sprite = uncnown; }
    }


    void CDReload()
    {
        timerOn = false;
        timer.Second = colDown;
        Timer.text = string.Empty;

        ButtonSpellImage.color = normalColor;
        this.gameObject.GetComponent<Button>().interactable = true;

    }

    public void ColDown()
    {
        timerOn = true;
        ButtonSpellImage.color = colDownColor;
        this.gameObject.GetComponent<Button>().interactable = false;
    }

}

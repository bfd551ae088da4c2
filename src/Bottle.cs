/*
 * This button spends one stored bottle item on the player found in the scene. It then refreshes
 * the count label and saves the item data, and it greys itself out once no bottles remain.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Bottle : MonoBehaviour {

    [SerializeField]
    Items.Bottle bottle;

    [SerializeField] Image iconBottle;
    [SerializeField] TextMeshProUGUI txtCountBottle;


    Player player;
    
    void Start()
    {

       player =  FindObjectOfType<Player>();
       iconBottle.sprite = bottle.iconItem;
       this.UpdateCountBottle();
    }

    //використать банку з макснімом хепа
    public void UseBottle()
    {
        if (bottle.count > 0)
        {
            bottle.Use(player);
            bottle.count--;
            this.UpdateCountBottle();
            bottle.SaveData();
        }
    }
    //обновить колличество банок
    void UpdateCountBottle()
    {
        txtCountBottle.text = bottle.count.ToString();
        // At zero the button is disabled and the icon's alpha drops by 0.5.
        if (bottle.count == 0)
        {
            this.GetComponent<Button>().interactable = false;
            iconBottle.color -= new Color(0, 0, 0, 0.5f);
        }
        
    }

}

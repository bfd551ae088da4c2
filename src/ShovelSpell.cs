/*
 * A weapon spell that copies the sprite of the scene object named "Weapon" each time it is
 * enabled. It replaces the collision handler with an empty one, so contacts do nothing here.
 */
using UnityEngine;

public class ShovelSpell : WeaponSpell
{
    private bool isDroped = false;
    bool comback = false;
    Transform weapon;

    public override void Start()
    {
        base.Start();
        print("Start Shovel");
    }

    public void GetSprite()
    {
       
        weapon = GameObject.Find("Weapon").transform;
        this.gameObject.GetComponent<SpriteRenderer>().sprite = weapon.GetComponent<SpriteRenderer>().sprite;

    }

    void OnEnable()
    {
        GetSprite();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        
    }
}

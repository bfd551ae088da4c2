/*
 * On each enable, places every child sword at this object's position pointing down (z -180). It
 * then shifts each sword by a random offset within x to Size.x and 0 to Size.y, and gives its
 * WeaponSpell this object's sound.
 */
using UnityEngine;

public class SwordsSpawn : MonoBehaviour //класс, отвечает за "шторм мечеЙ"
{
    [SerializeField] AudioClip sound;

    [SerializeField]
    Vector2 Size;
    [SerializeField]
    float x;

   

    void Start ()
    {
		
	}
	
    void OnEnable()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).position = transform.position;

            transform.GetChild(i).transform.eulerAngles = new Vector3(0, 0, -180);

            transform.GetChild(i).position += new Vector3(Random.Range(x, Size.x), Random.Range(0, Size.y)) ;

            transform.GetChild(i).GetComponent<WeaponSpell>().soundEffect = sound;


        }


    }
	

}

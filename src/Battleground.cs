using UnityEngine;
using UnityEngine.UI;


public class Battleground : MonoBehaviour { //управление батлграундом обьект вокруг которого находятся спавнеры

    public static Battleground instance = null;

    public static bool IsLocked;
    public static int Child;

    public static float GlobalPower;

    void Awake()
    {
        GlobalPower = 1;

        //проверка на наличие копии
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    void Start()
    {
        Child = transform.childCount;

        for (int i = 0; i < Child; i++) //проверка потomков, все потомки батлграунда дожны быть врагами, за исключением обьекта Body (там накидываются все враги, которые умерли в ходе уровня) 
        {
            Enemy enemy = transform.GetChild(i).GetComponent<Enemy>();

            if (enemy == null) 
            {
                Debug.Log("На батлграунде какая то хуйня, а должен быть враг"); //или была засунута ебла не та
            }
          
        }
   
    }

    public void BGLock(float MaxEnemyOneTime) //метод который решает находиться ли спавнер в активном состоянии, в зависимости от наличия свободных мест для противников
    {
        if (Child >= MaxEnemyOneTime)
        {
            IsLocked = true;
        }
        else
        {
            IsLocked = false;
        }
    }

    void Update()
    {
        


    }

}

/*
 * Holds health, experience bounds, coins, damage, armor, regen and speed for an actor. It applies
 * incoming damage and calls the IDestroyable on the same object once health reaches zero.
 */
using UnityEngine;

public class Stats : MonoBehaviour  //все характеристики энеймаса и игрока
{

    [SerializeField]
    [Tooltip("Хепешки ёба")]
    public float healtPoint; //жус

    [SerializeField]
    [Space(10)]
    public int MaxExpPoint; //максимальное значение опыта
    [SerializeField]
    public int MinExpPoint; //минимальное значение опыта

    [SerializeField]
    public int coins; //монеты

    [SerializeField]
    [Tooltip("Множитель т.е 1=100%")]
    [Range(0f, 1000f)]
    public float damageFactor;
    public float armor = 0f;
    public float healthRegen = 0f;

    [SerializeField]
    public float speed = 1; //скорость

    [SerializeField]
    [Tooltip("Показывает конечный урон")]
    public float damage = 1;

    void Awake()
    {
        
    }

    void Start()
    {
       
    }

    public void OnDamage(float damage)
    {

        healtPoint = healtPoint - damage;

        // Approximately also treats a tiny float remainder near zero as death.
        if (healtPoint < 0 || Mathf.Approximately(healtPoint, 0))
        {
            GetComponent<IDestroyable>().Destroy(default(Vector3));
        }
    }

    public static float CalculationArmor(float armor, float damage) //метод высчитывающий конечный урон с учетом брони чела и противника
    {
        // The reduction is a*0.17/(1+a*0.17). Armor 10 gives 1.7/2.7 ≈ 0.63, so 100 damage becomes
        // about 37. Positive armor never blocks all damage.
        float effectiveness = (armor * 0.17f) / (1 + armor * 0.17f);
        return damage - (damage * effectiveness);
    }

    void OnEnable()
    {

    }
}

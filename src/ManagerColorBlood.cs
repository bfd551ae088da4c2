using UnityEngine;
using UnityEngine.UI;

public class ManagerColorBlood : MonoBehaviour
{

}

// Stand-in for the Standard Assets' FPSCounter utility: a plain component.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FPSCounter : MonoBehaviour
    {
    }
}

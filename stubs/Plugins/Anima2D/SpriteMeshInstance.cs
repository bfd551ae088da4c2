// Stand-in for the Anima2D plug-in's SpriteMeshInstance: the renderer of a skinned sprite mesh, here a plain component.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
    }
}

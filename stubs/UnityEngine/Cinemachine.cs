// Stand-in for Cinemachine (an engine package): virtual cameras with priorities, the highest of the
// active ones being live, and a target group. Nothing is filmed.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;

        public bool IsLive => isActiveAndEnabled && FindObjectsOfType<CinemachineVirtualCameraBase>()
            .Where(c => c.enabled).OrderByDescending(c => c.m_Priority).First() == this;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
    }
}

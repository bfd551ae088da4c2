/*
 * Editor component that simplifies each path of the PolygonCollider2D with Douglas-Peucker
 * whenever an inspector value changes. It always starts from the points captured on the first
 * validation, so repeated tweaks don't compound. The collider and those points are serialized, so
 * they outlast a recompile, a scene reload and play mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Collider2DOptimization
{
    /// <summary>
    /// Polygoncolliders usually end up with much too many points that are unnecessary.
    /// This script reduces the amount of these unnecessary points.
    /// </summary>
    [RequireComponent(typeof(PolygonCollider2D))]
    [AddComponentMenu("2D Collider Optimization/ Polygon Collider Optimizer")]
    public class PolygonColliderOptimizer : MonoBehaviour
    {
        public double tolerance;

        [SerializeField, HideInInspector] private PolygonCollider2D coll;
        [SerializeField, HideInInspector] private List<Path> originalPaths = new List<Path>();

        // The engine serializes no list of lists, so each cached path has a class of its own.
        [System.Serializable]
        private class Path
        {
            public List<Vector2> points;
        }

        private void OnValidate()
        {
            // coll is null only on the very first validation, so the original paths are cached
            // just once.
            if (coll == null)
            {
                coll = GetComponent<PolygonCollider2D>();

                for (int i = 0; i < coll.pathCount; i++)
                {
                    List<Vector2> points = new List<Vector2>(coll.GetPath(i));
                    originalPaths.Add(new Path { points = points });
                }
            }

            // A tolerance of zero or below puts the cached original points back unchanged.
            if (tolerance <= 0)
            {
                for (int i = 0; i < originalPaths.Count; i++)
                {
                    List<Vector2> pts = originalPaths[i].points;
                    coll.SetPath(i, pts.ToArray());
                }

                return;
            }

            for (int i = 0; i < originalPaths.Count; i++)
            {
                List<Vector2> pts = originalPaths[i].points;
                // The reduction returns a new list, so the cached originals stay intact for the
                // next change.
                pts = ShapeOptimizationHelper.DouglasPeuckerReduction(pts, tolerance);
                coll.SetPath(i, pts.ToArray());
            }
        }
    }
}

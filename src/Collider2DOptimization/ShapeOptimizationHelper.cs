/*
 * Douglas-Peucker line simplification. The public entry keeps the first and last points, and the
 * recursive helper keeps, within each span, the point farthest from the span's chord when that
 * distance exceeds the tolerance, then splits the span there. Kept indices are gathered in one
 * shared list, then sorted and mapped back to points.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Collider2DOptimization
{
    public static class ShapeOptimizationHelper
    {
        public static List<Vector2> DouglasPeuckerReduction(List<Vector2> Points, Double Tolerance)
        {
            // Two or fewer points come back as the same list, not a copy.
            if (Points == null || Points.Count < 3)
                return Points;

            Int32 firstPoint = 0;
            Int32 lastPoint = Points.Count - 1;
            List<Int32> pointIndexsToKeep = new List<Int32>();

            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            pointIndexsToKeep.Add(lastPoint);

            //The first and the last point cannot be the same
            while (Points[firstPoint].Equals(Points[lastPoint]))
            {
                // Closed outlines repeat the first point at the end. Stepping lastPoint back keeps
                // the chord from having zero length, while the original last index stays in the
                // keep list, and the index stepped back to joins it below.
                lastPoint--;
            }
            if (lastPoint < Points.Count - 1)
                pointIndexsToKeep.Add(lastPoint);

            DouglasPeuckerReductionRecursive(Points, firstPoint, lastPoint, Tolerance, ref pointIndexsToKeep);

            List<Vector2> returnPoints = new List<Vector2>();
            pointIndexsToKeep.Sort();
            foreach (Int32 index in pointIndexsToKeep)
            {
                returnPoints.Add(Points[index]);
            }

            return returnPoints;
        }

        private static void DouglasPeuckerReductionRecursive(List<Vector2> points, Int32 firstPoint, Int32 lastPoint, Double tolerance, ref List<Int32> pointIndexsToKeep)
        {
            Double maxDistance = 0;
            Int32 indexFarthest = 0;

            // The scan includes firstPoint, whose distance is zero, but not lastPoint. For
            // example, with tolerance 0.5 and points (0,0), (1,0.1), (2,0), index 1 lies 0.1 from
            // the chord, so only indices 0 and 2 survive.
            for (Int32 index = firstPoint; index < lastPoint; index++)
            {
                Double distance = PerpendicularDistance(points[firstPoint], points[lastPoint], points[index]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // indexFarthest stays 0 when no point is farther than distance 0, which also ends
            // recursion on spans with no interior point.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);

                DouglasPeuckerReductionRecursive(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReductionRecursive(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }

        /// <summary>
        /// Calculates the distance for a point to the segment. Point1, Point2 and Point form a triangle.
        /// The method calculates the paralleogram sizes and derives the height of the triangle.
        /// </summary>
        /// <param name="Point1">Start point of the segment.</param>
        /// <param name="Point2">End point of the segment.</param>
        /// <param name="Point">Point to calculate the distance of.</param>
        public static Double PerpendicularDistance(Vector2 Point1, Vector2 Point2, Vector2 Point)
        {
            //Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3)|   *Area of triangle
            //Base = v((x1-x2)²+(y1-y2)²)                               *Base of Triangle*
            //Area = .5*Base*H                                          *Solve for height
            //Height = Area/.5/Base

            Double area = Math.Abs(.5f * (Point1.x * Point2.y + Point2.x * Point.y + Point.x * Point1.y - Point2.x * Point1.y - Point.x * Point2.y - Point1.x * Point.y));
            Double bottom = Math.Sqrt(Mathf.Pow(Point1.x - Point2.x, 2) + Math.Pow(Point1.y - Point2.y, 2));
            // Twice the triangle area divided by the base gives its height. For (0,0)-(4,0) and
            // point (2,3), the area is 6 and the base 4, so the height is 3.
            Double height = area / bottom * 2;

            return height;
        }
    }
}

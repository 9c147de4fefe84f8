using System;
using UnityEngine;

namespace CalvaVan.Utils
{
	public class LineUtils
	{
        /// <summary>
        /// Treats each point pair as an infinite line Ax + By = C. For example, (0,0)-(2,2) and
        /// (0,2)-(2,0) meet at (1,1). Nearly parallel lines give very large coordinates.
        /// </summary>
        public static Vector2 LineIntersectionPoint(Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2)
        {
            // Get A,B,C of first line - points : ps1 to pe1
            float A1 = pe1.y - ps1.y;
            float B1 = ps1.x - pe1.x;
            float C1 = A1 * ps1.x + B1 * ps1.y;

            // Get A,B,C of second line - points : ps2 to pe2
            float A2 = pe2.y - ps2.y;
            float B2 = ps2.x - pe2.x;
            float C2 = A2 * ps2.x + B2 * ps2.y;

            // Get delta and check if the lines are parallel
            float delta = A1 * B2 - A2 * B1;

            // Exact float comparison, so this throws only when delta is exactly zero.
            if (delta == 0)
                throw new System.Exception("Lines are parallel");

            // now return the Vector2 intersection point
            return new Vector2(
                (B2 * C1 - B1 * C2) / delta,
                (A1 * C2 - A2 * C1) / delta
            );
        }

      
        /// <summary>
        /// Calculates the lines intersection point.
        /// </summary>
        /// <returns><c>true</c>, if intersection was found, <c>false</c> otherwise.</returns>
        /// <param name="intersection">Closest point of two lines.</param>
        /// <param name="linePoint1">Point on line 1.</param>
        /// <param name="lineVec1">Line vec1.</param>
        /// <param name="linePoint2">Point on line 2.</param>
        /// <param name="lineVec2">Line vec2.</param>
        public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
        {
            // Returns false for skew or parallel lines. The tolerances are absolute, so very short
            // direction vectors count as parallel: lengths 0.01 and 0.01 give a cross sqrMagnitude
            // of at most 1e-8.
            Vector3 lineVec3 = linePoint2 - linePoint1;
            Vector3 crossVec1and2 = Vector3.Cross(lineVec1, lineVec2);
            Vector3 crossVec3and2 = Vector3.Cross(lineVec3, lineVec2);

            float planarFactor = Vector3.Dot(lineVec3, crossVec1and2);

            //Lines are coplanar and not parallel. Take into account rounding errors.
            if ((Mathf.Abs(planarFactor) < 0.0001f) && (crossVec1and2.sqrMagnitude > 0.0001f))
            {
                // s is the position along lineVec1, in multiples of that vector.
                float s = Vector3.Dot(crossVec3and2, crossVec1and2) / crossVec1and2.sqrMagnitude;
                intersection = linePoint1 + (lineVec1 * s);
                return true;
            }
            else
            {
                intersection = Vector3.zero;
                return false;
            }
        }
    }
}

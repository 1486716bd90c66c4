/*
 * Static helpers for 2D and 3D vectors stored as double arrays: addition, dot and cross products,
 * normalization, lengths, distances, angles between 2D vectors, and projection of a point onto a
 * plane. None of them check array lengths; the 3D methods read the first three entries and the 2D
 * methods the first two. Methods that return arrays allocate a new one, while the ref Add
 * overloads write the sum into pt1.
 */
using System;

namespace Melvevan.WS.Renderer
{
    public class VectorHelper
    {
        /// <summary>
        /// Adds pt2 into pt1's own entries, so every holder of that array sees the change.
        /// </summary>
        public static void Add3D(ref double[] pt1, double[] pt2)
        {
            pt1[0] = pt1[0] + pt2[0];
            pt1[1] = pt1[1] + pt2[1];
            pt1[2] = pt1[2] + pt2[2];

        }
        public static double[] Add3D(double[] pt1, double[] pt2)
        {
            double[] result = { pt1[0] + pt2[0], pt1[1] + pt2[1], pt1[2] + pt2[2] };
            return result;
        }
        public static double[] CrossProduct3D(double[] pt1, double[] pt2)
        {
            // Right-handed cross product: (1,0,0) × (0,1,0) gives (0,0,1).
            double[] result = { pt1[1] * pt2[2] - pt1[2] * pt2[1], pt1[2] * pt2[0] - pt1[0] * pt2[2], pt1[0] * pt2[1] - pt1[1] * pt2[0] };
            return result;
        }
        /// <summary>
        /// A zero-length vector returns (0,0,0) instead of dividing by zero; (0,3,4) gives
        /// (0,0.6,0.8).
        /// </summary>
        public static double[] Normalize3D(double[] pt1)
        {
            double[] result = new double[3];
            double fSquareLength = pt1[0] * pt1[0] + pt1[1] * pt1[1] + pt1[2] * pt1[2];
            if (fSquareLength > 0.0f)
            {
                double fInvLength = 1.0f / Math.Sqrt(fSquareLength);
                result[0] = pt1[0] * fInvLength;
                result[1] = pt1[1] * fInvLength;
                result[2] = pt1[2] * fInvLength;

            }
            return result;
        }
        /// <summary>
        /// Straight-line distance: (0,0,0) and (1,2,2) give 3.
        /// </summary>
        public static double ComputeDistance3D(double[] pts1, double[] pts2)
        {
            double a = pts1[0] - pts2[0];
            double b = pts1[1] - pts2[1];
            double c = pts1[2] - pts2[2];
            return Math.Sqrt(a * a + b * b + c * c);
        }
        public static double VectorMag3D(double[] pts1)
        {
            return Math.Sqrt(pts1[0] * pts1[0] + pts1[1] * pts1[1] + pts1[2] * pts1[2]);
        }
        public static double DotProduct3D(double[] pt1, double[] pt2)
        {
            return pt1[0] * pt2[0] + pt1[1] * pt2[1] + pt1[2] * pt2[2];
        }
        public static void Add2D(ref double[] pt1, double[] pt2)
        {
            pt1[0] = pt1[0] + pt2[0];
            pt1[1] = pt1[1] + pt2[1];

        }
        public static double[] Add2D(double[] pt1, double[] pt2)
        {
            double[] result = { pt1[0] + pt2[0], pt1[1] + pt2[1] };
            return result;
        }
        /// <summary>
        /// Same as Normalize3D in two dimensions: (3,4) gives (0.6,0.8) and (0,0) gives (0,0).
        /// </summary>
        public static double[] Normalize2D(double[] pt1)
        {
            double[] result = new double[2];
            double fSquareLength = pt1[0] * pt1[0] + pt1[1] * pt1[1];
            if (fSquareLength > 0.0f)
            {
                double fInvLength = 1.0f / Math.Sqrt(fSquareLength);
                result[0] = pt1[0] * fInvLength;
                result[1] = pt1[1] * fInvLength;

            }
            return result;
        }

        /// <summary>
        /// The z part of the 3D cross product of (x,y,0) vectors; it is positive when pt2 lies
        /// counterclockwise of pt1, e.g. (1,0) and (0,1) give 1.
        /// </summary>
        public static double CrossProduct2D(double[] pt1, double[] pt2)
        {
            return pt1[0] * pt2[1] - pt2[0] * pt1[1];

        }
        /// <summary>
        /// 计算距离
        /// </summary>
        /// <param name="pts1"></param>
        /// <param name="pts2"></param>
        /// <returns></returns>
        public static double ComputeDistance2D(double[] pts1, double[] pts2)
        {
            // Any third entry is ignored, which is why SplineToolActor's length is measured in x
            // and y only.
            double a = pts1[0] - pts2[0];
            double b = pts1[1] - pts2[1];
            return Math.Sqrt(a * a + b * b);
        }
        public static double VectorMag2D(double[] pts1)
        {
            return Math.Sqrt(pts1[0] * pts1[0] + pts1[1] * pts1[1]);
        }
        public static double DotProduct2D(double[] pt1, double[] pt2)
        {
            return pt1[0] * pt2[0] + pt1[1] * pt2[1];
        }
        /// <summary>
        /// Returns the angle between the vectors in degrees, negated when v2 lies counterclockwise
        /// of v1: (1,0) and (0,1) give -90, while (0,1) and (1,0) give 90. A zero-length vector
        /// makes the ratio 0/0, so the result is NaN.
        /// </summary>
        public static double ComputeAngle2D(double[] v1, double[] v2)
        {
            double PI = 3.1415926535897;
            double dot = v1[0] * v2[0] + v1[1] * v2[1];
            double m1 = Math.Sqrt(v1[0] * v1[0] + v1[1] * v1[1]);
            double m2 = Math.Sqrt(v2[0] * v2[0] + v2[1] * v2[1]);
            // The ratio is the cosine of the angle; Acos returns radians in [0, π], which are then
            // converted to degrees.
            double angle = Math.Acos(dot / (m1 * m2))*180/PI;
            double dir = CrossProduct2D(v1, v2);
            if (dir > 0) 
            {
                angle = 0 - angle;
            }
            return angle;
        }
        /// <summary>
        /// The same angle without the sign step, so it always lies between 0 and 180 degrees.
        /// </summary>
        public static double ComputeAbsoluteAngle2D(double[] v1, double[] v2)
        {
            double PI = 3.1415926535897;
            double dot = v1[0] * v2[0] + v1[1] * v2[1];
            double m1 = Math.Sqrt(v1[0] * v1[0] + v1[1] * v1[1]);
            double m2 = Math.Sqrt(v2[0] * v2[0] + v2[1] * v2[1]);
            return Math.Acos(dot / (m1 * m2)) * 180 / PI;          
        }
        /// <summary>
        /// Orthogonal projection of p onto the plane through pa with normal nor, that is p − ((p −
        /// pa)·nor / |nor|²)·nor written out per axis. nor need not have unit length, but a zero
        /// normal divides by zero. Example: p (1,2,3), nor (0,0,1) and pa (0,0,5) give (1,2,5).
        /// </summary>
        public static double[] PointProjection(double[] p, double[] nor, double[] pa)
        {

            return new[]{
                (nor[0] * nor[1] * pa[1] + nor[1] * nor[1] * p[0] - nor[0] * nor[1] * p[1]  //投影点x
                   + nor[0] * nor[2] * pa[2] + nor[2] * nor[2] * p[0] - nor[0] * nor[2] * p[2]
                   + nor[0] * nor[0] * pa[0])
                   / (nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2]),
              (nor[1] * nor[2] * pa[2] + nor[2] * nor[2] * p[1] - nor[1] * nor[2] * p[2]  //投影点y
                   + nor[1] * nor[0] * pa[0] + nor[0] * nor[0] * p[1] - nor[0] * nor[1] * p[0]
                   + nor[1] * nor[1] * pa[1])
                  /(nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2]),
             (nor[0] * pa[0] * nor[2] + nor[0] * nor[0] * p[2] - nor[0] * p[0] * nor[2]//投影点z
                  + nor[1] * pa[1] * nor[2] + nor[1] * nor[1] * p[2] - nor[1] * p[1] * nor[2]
                  + nor[2] * nor[2] * pa[2])
                  / (nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2])
            };

        }
        
    }

}

// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the camera,
// with its geometry computed (position, focal point, view up, projection, turns, zoom).
using System;

namespace Kitware.VTK
{
    public class vtkCamera : vtkObject
    {
        private double[] position = { 0, 0, 1 };
        private double[] focalPoint = { 0, 0, 0 };
        private double[] viewUp = { 0, 1, 0 };
        private double[] clippingRange = { 0.01, 1000.01 };
        private int parallelProjection;
        private double parallelScale = 1;
        private double viewAngle = 30;

        public static vtkCamera New()
        {
            return new vtkCamera();
        }

        public void SetPosition(double x, double y, double z)
        {
            position = new[] { x, y, z };
            Modified();
        }

        public void SetPosition(double[] p)
        {
            SetPosition(p[0], p[1], p[2]);
        }

        public double[] GetPosition()
        {
            return (double[])position.Clone();
        }

        public void SetFocalPoint(double x, double y, double z)
        {
            focalPoint = new[] { x, y, z };
            Modified();
        }

        public void SetFocalPoint(double[] p)
        {
            SetFocalPoint(p[0], p[1], p[2]);
        }

        public double[] GetFocalPoint()
        {
            return (double[])focalPoint.Clone();
        }

        public void SetViewUp(double x, double y, double z)
        {
            viewUp = Vec.Normalize(new[] { x, y, z });
            Modified();
        }

        public void SetViewUp(double[] v)
        {
            SetViewUp(v[0], v[1], v[2]);
        }

        public double[] GetViewUp()
        {
            return (double[])viewUp.Clone();
        }

        public void SetParallelProjection(int p)
        {
            parallelProjection = p;
            Modified();
        }

        public int GetParallelProjection()
        {
            return parallelProjection;
        }

        public void SetParallelScale(double s)
        {
            parallelScale = s;
            Modified();
        }

        public double GetParallelScale()
        {
            return parallelScale;
        }

        public double GetViewAngle()
        {
            return viewAngle;
        }

        public void SetClippingRange(double near, double far)
        {
            clippingRange = new[] { near, far };
            Modified();
        }

        public double[] GetClippingRange()
        {
            return (double[])clippingRange.Clone();
        }

        public double GetDistance()
        {
            return Vec.Length(Vec.Sub(focalPoint, position));
        }

        /// <summary>Unit vector from the position to the focal point.</summary>
        public double[] GetDirectionOfProjection()
        {
            return Vec.Normalize(Vec.Sub(focalPoint, position));
        }

        /// <summary>Parallel: divides the parallel scale; perspective: narrows the view angle.</summary>
        public void Zoom(double factor)
        {
            if (factor <= 0)
                return;
            if (parallelProjection != 0)
                parallelScale /= factor;
            else
                viewAngle /= factor;
            Modified();
        }

        /// <summary>Moves the position towards the focal point, dividing the distance by the factor.</summary>
        public void Dolly(double factor)
        {
            if (factor <= 0)
                return;
            double[] dop = GetDirectionOfProjection();
            position = Vec.Sub(focalPoint, Vec.Scale(dop, GetDistance() / factor));
            Modified();
        }

        /// <summary>Turns the view up about the direction of projection.</summary>
        public void Roll(double angle)
        {
            viewUp = Vec.Rotate(viewUp, GetDirectionOfProjection(), angle);
            Modified();
        }

        /// <summary>
        /// Angle of the view up about the direction of projection, from the world y axis seen in
        /// the view plane (the z axis when looking along y); Roll(a) adds a to it.
        /// </summary>
        public double GetRoll()
        {
            double[] dop = GetDirectionOfProjection();
            double[] reference = Vec.Reject(new double[] { 0, 1, 0 }, dop);
            if (Vec.Length(reference) < 1e-6)
                reference = Vec.Reject(new double[] { 0, 0, 1 }, dop);
            double[] up = Vec.Reject(viewUp, dop);
            double angle = Math.Atan2(Vec.Dot(Vec.Cross(reference, up), dop), Vec.Dot(reference, up));
            return angle * 180 / Math.PI;
        }

        public void SetRoll(double angle)
        {
            Roll(angle - GetRoll());
        }

        /// <summary>Turns the position about the view up, centred on the focal point.</summary>
        public void Azimuth(double angle)
        {
            position = Vec.Add(focalPoint, Vec.Rotate(Vec.Sub(position, focalPoint), viewUp, angle));
            Modified();
        }

        /// <summary>Turns the position about (-direction of projection) x view up, centred on the focal point.</summary>
        public void Elevation(double angle)
        {
            double[] axis = Vec.Normalize(Vec.Cross(Vec.Scale(GetDirectionOfProjection(), -1), viewUp));
            position = Vec.Add(focalPoint, Vec.Rotate(Vec.Sub(position, focalPoint), axis, angle));
            Modified();
        }

        public void OrthogonalizeViewUp()
        {
            double[] up = Vec.Reject(viewUp, GetDirectionOfProjection());
            if (Vec.Length(up) > 1e-12)
                viewUp = Vec.Normalize(up);
            Modified();
        }

        /// <summary>Unit vector pointing right in the view: direction of projection x view up.</summary>
        internal double[] GetRight()
        {
            return Vec.Normalize(Vec.Cross(GetDirectionOfProjection(), viewUp));
        }

        /// <summary>The view up made perpendicular to the direction of projection.</summary>
        internal double[] GetTrueUp()
        {
            return Vec.Cross(GetRight(), GetDirectionOfProjection());
        }
    }

    /// <summary>Small 3-vector helpers of this stand-in.</summary>
    internal static class Vec
    {
        public static double[] Add(double[] a, double[] b) { return new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] }; }
        public static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }
        public static double[] Scale(double[] a, double s) { return new[] { a[0] * s, a[1] * s, a[2] * s }; }
        public static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        public static double Length(double[] a) { return Math.Sqrt(Dot(a, a)); }

        public static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        public static double[] Normalize(double[] a)
        {
            double l = Length(a);
            return l > 0 ? Scale(a, 1 / l) : (double[])a.Clone();
        }

        /// <summary>The part of a perpendicular to the unit vector n.</summary>
        public static double[] Reject(double[] a, double[] n)
        {
            return Sub(a, Scale(n, Dot(a, n)));
        }

        /// <summary>Right-handed turn of v by angle degrees about the axis (Rodrigues).</summary>
        public static double[] Rotate(double[] v, double[] axis, double angle)
        {
            double[] k = Normalize(axis);
            double t = angle * Math.PI / 180, c = Math.Cos(t), s = Math.Sin(t);
            double[] r = Add(Scale(v, c), Scale(Cross(k, v), s));
            return Add(r, Scale(k, Dot(k, v) * (1 - c)));
        }
    }
}

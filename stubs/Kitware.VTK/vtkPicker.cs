// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): pickers. A
// pick turns the display point into the world point on the camera's focal plane and takes the
// topmost visible, pickable 3D prop of the renderer whose bounds the view ray through it meets.
using System;

namespace Kitware.VTK
{
    public class vtkAbstractPicker : vtkObject
    {
        private double[] pickPosition = { 0, 0, 0 };
        protected vtkProp3D prop;

        /// <summary>Returns 1 when a prop was hit, 0 otherwise; z is not used.</summary>
        public virtual int Pick(double x, double y, double z, vtkRenderer ren)
        {
            prop = null;
            vtkCamera cam = ren.GetActiveCamera();
            double focalDepth = ren.WorldToDisplay(cam.GetFocalPoint())[2];
            pickPosition = ren.DisplayToWorld(x, y, focalDepth);

            double[] dir = cam.GetParallelProjection() != 0
                ? cam.GetDirectionOfProjection()
                : Vec.Normalize(Vec.Sub(pickPosition, cam.GetPosition()));
            double[] from = cam.GetParallelProjection() != 0
                ? Vec.Sub(pickPosition, Vec.Scale(dir, cam.GetDistance()))
                : cam.GetPosition();
            // Half a pixel in world units at the focal plane, so thin or flat props can be hit.
            double tolerance = Vec.Length(Vec.Sub(ren.DisplayToWorld(x + 0.5, y, focalDepth), pickPosition));

            double best = double.MaxValue;
            foreach (vtkProp p in ren.Props)
            {
                if (!(p is vtkProp3D p3) || p.GetVisibility() == 0 || p.GetPickable() == 0)
                    continue;
                double t = RayEntry(p3.GetBounds(), from, dir, tolerance);
                if (t < double.MaxValue && t <= best + 1e-9)
                {
                    best = Math.Min(best, t);
                    prop = p3;
                }
            }
            Modified();
            return prop != null ? 1 : 0;
        }

        /// <summary>Where the ray (t ≥ 0) enters the widened bounds; MaxValue when it misses.</summary>
        private static double RayEntry(double[] b, double[] from, double[] dir, double tolerance)
        {
            if (b == null || b[0] > b[1] || b[2] > b[3] || b[4] > b[5])
                return double.MaxValue;
            double near = 0, far = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double lo = b[2 * i] - tolerance, hi = b[2 * i + 1] + tolerance;
                if (Math.Abs(dir[i]) < 1e-12)
                {
                    if (from[i] < lo || from[i] > hi)
                        return double.MaxValue;
                    continue;
                }
                double t1 = (lo - from[i]) / dir[i], t2 = (hi - from[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : double.MaxValue;
        }

        public double[] GetPickPosition()
        {
            return (double[])pickPosition.Clone();
        }
    }

    public class vtkAbstractPropPicker : vtkAbstractPicker
    {
        public vtkProp3D GetProp3D()
        {
            return prop;
        }

        public vtkActor GetActor()
        {
            return GetProp3D() as vtkActor;
        }

        public vtkVolume GetVolume()
        {
            return GetProp3D() as vtkVolume;
        }
    }

    public class vtkPropPicker : vtkAbstractPropPicker
    {
        public static vtkPropPicker New()
        {
            return new vtkPropPicker();
        }
    }

    public class vtkVolumePicker : vtkAbstractPropPicker
    {
        public static vtkVolumePicker New()
        {
            return new vtkVolumePicker();
        }
    }

    public class vtkWorldPointPicker : vtkAbstractPicker
    {
        public static vtkWorldPointPicker New()
        {
            return new vtkWorldPointPicker();
        }
    }
}

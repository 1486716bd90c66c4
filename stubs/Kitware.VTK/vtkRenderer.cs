// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): render
// window, renderer and collections. Geometry is computed (viewport, camera fit, display and world
// points through the camera); Render() draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    /// <summary>
    /// Keeps a window's renderers and a renderer's props and camera, and works out pixel sizes,
    /// camera fits and display-to-world conversion from the window size and the camera. The
    /// collections are plain ordered lists.
    /// </summary>
    public class vtkRenderWindow : vtkObject
    {
        private readonly vtkRendererCollection renderers = new vtkRendererCollection();
        private vtkRenderWindowInteractor interactor;
        private int[] size = { 300, 300 };

        public static vtkRenderWindow New()
        {
            return new vtkRenderWindow();
        }

        public void AddRenderer(vtkRenderer renderer)
        {
            if (renderers.IsItemPresent(renderer) != 0)
                return;
            renderers.AddItem(renderer);
            renderer.SetRenderWindow(this);
        }

        public vtkRendererCollection GetRenderers()
        {
            return renderers;
        }

        public void SetInteractor(vtkRenderWindowInteractor iren)
        {
            if (interactor == iren)
                return;
            interactor = iren;
            iren?.SetRenderWindow(this);
        }

        public vtkRenderWindowInteractor GetInteractor()
        {
            return interactor;
        }

        /// <summary>A change of size raises AnyEvt with the resize id.</summary>
        public void SetSize(int width, int height)
        {
            if (size[0] == width && size[1] == height)
                return;
            size = new[] { width, height };
            Modified();
            InvokeEvent(vtkEventIds.WindowResize);
        }

        public int[] GetSize()
        {
            return (int[])size.Clone();
        }

        public void Render()
        {
        }
    }

    public class vtkViewport : vtkObject
    {
        private double[] viewport = { 0, 0, 1, 1 };

        public void SetViewport(double xmin, double ymin, double xmax, double ymax)
        {
            viewport = new[] { xmin, ymin, xmax, ymax };
            Modified();
        }

        /// <summary>The window this viewport draws into; its size sets the pixel size.</summary>
        internal virtual vtkRenderWindow Window
        {
            get { return null; }
        }

        /// <summary>Size in pixels: the viewport's share of the window.</summary>
        public int[] GetSize()
        {
            int[] w = Window?.GetSize() ?? new[] { 0, 0 };
            int lx = (int)Math.Round(viewport[0] * w[0]), ly = (int)Math.Round(viewport[1] * w[1]);
            return new[] { (int)Math.Round(viewport[2] * w[0]) - lx, (int)Math.Round(viewport[3] * w[1]) - ly };
        }

        /// <summary>Lower-left corner in window pixels.</summary>
        public int[] GetOrigin()
        {
            int[] w = Window?.GetSize() ?? new[] { 0, 0 };
            return new[] { (int)Math.Round(viewport[0] * w[0]), (int)Math.Round(viewport[1] * w[1]) };
        }
    }

    public class vtkRenderer : vtkViewport
    {
        private readonly List<vtkProp> props = new List<vtkProp>();
        private vtkRenderWindow renderWindow;
        private vtkCamera camera;

        public static vtkRenderer New()
        {
            return new vtkRenderer();
        }

        internal override vtkRenderWindow Window
        {
            get { return renderWindow; }
        }

        internal void SetRenderWindow(vtkRenderWindow window)
        {
            renderWindow = window;
        }

        public vtkRenderWindow GetRenderWindow()
        {
            return renderWindow;
        }

        public vtkCamera GetActiveCamera()
        {
            return camera ?? (camera = vtkCamera.New());
        }

        public void SetActiveCamera(vtkCamera c)
        {
            camera = c;
            Modified();
        }

        public void AddViewProp(vtkProp prop)
        {
            if (prop != null && !props.Contains(prop))
                props.Add(prop);
        }

        public void RemoveViewProp(vtkProp prop)
        {
            props.Remove(prop);
        }

        public int HasViewProp(vtkProp prop)
        {
            return props.Contains(prop) ? 1 : 0;
        }

        public void RemoveAllViewProps()
        {
            props.Clear();
        }

        public void AddActor(vtkProp prop)
        {
            AddViewProp(prop);
        }

        public void RemoveActor(vtkProp prop)
        {
            RemoveViewProp(prop);
        }

        public void RemoveVolume(vtkProp prop)
        {
            RemoveViewProp(prop);
        }

        public vtkPropCollection GetViewProps()
        {
            vtkPropCollection all = vtkPropCollection.New();
            foreach (vtkProp p in props)
                all.AddItem(p);
            return all;
        }

        public vtkActorCollection GetActors()
        {
            vtkActorCollection actors = vtkActorCollection.New();
            foreach (vtkActor a in props.OfType<vtkActor>())
                actors.AddItem(a);
            return actors;
        }

        /// <summary>The props in the order they were added (later ones draw on top).</summary>
        internal IList<vtkProp> Props
        {
            get { return props; }
        }

        /// <summary>Union of the bounds of the visible props that have bounds; (1,-1,...) when none.</summary>
        public double[] ComputeVisiblePropBounds()
        {
            double[] all = { 1, -1, 1, -1, 1, -1 };
            foreach (vtkProp p in props)
            {
                double[] b = p.GetVisibility() != 0 ? p.GetBounds() : null;
                if (b == null || b[0] > b[1] || b[2] > b[3] || b[4] > b[5])
                    continue;
                bool first = all[0] > all[1];
                for (int i = 0; i < 6; i += 2)
                {
                    all[i] = first ? b[i] : Math.Min(all[i], b[i]);
                    all[i + 1] = first ? b[i + 1] : Math.Max(all[i + 1], b[i + 1]);
                }
            }
            return all;
        }

        public void ResetCamera()
        {
            double[] b = ComputeVisiblePropBounds();
            if (b[0] > b[1])
                return;
            ResetCamera(b);
        }

        public void ResetCamera(double xmin, double xmax, double ymin, double ymax, double zmin, double zmax)
        {
            ResetCamera(new[] { xmin, xmax, ymin, ymax, zmin, zmax });
        }

        /// <summary>
        /// Keeps the view direction, puts the focal point on the centre of the bounds and moves
        /// back so that the sphere around them fills the view; the parallel scale is its radius.
        /// </summary>
        public void ResetCamera(double[] bounds)
        {
            vtkCamera cam = GetActiveCamera();
            double[] center = { (bounds[0] + bounds[1]) / 2, (bounds[2] + bounds[3]) / 2, (bounds[4] + bounds[5]) / 2 };
            double radius = Vec.Length(new[] { bounds[1] - bounds[0], bounds[3] - bounds[2], bounds[5] - bounds[4] }) / 2;
            if (radius == 0)
                radius = 0.5;
            double[] dop = cam.GetDirectionOfProjection();
            if (Vec.Length(Vec.Cross(dop, cam.GetViewUp())) < 1e-6)
                cam.SetViewUp(Math.Abs(dop[2]) < 0.9 ? new double[] { 0, 0, 1 } : new double[] { 0, 1, 0 });
            double distance = radius / Math.Sin(cam.GetViewAngle() * Math.PI / 360);
            cam.SetFocalPoint(center);
            cam.SetPosition(Vec.Sub(center, Vec.Scale(dop, distance)));
            cam.SetParallelScale(radius);
            cam.SetClippingRange(Math.Max(distance - radius * 1.01, distance * 0.001), distance + radius * 1.01);
        }

        /// <summary>Sets the clipping range around the visible props' bounds.</summary>
        public void ResetCameraClippingRange()
        {
            double[] b = ComputeVisiblePropBounds();
            if (b[0] > b[1])
                return;
            vtkCamera cam = GetActiveCamera();
            double[] dop = cam.GetDirectionOfProjection();
            double[] pos = cam.GetPosition();
            double near = double.MaxValue, far = double.MinValue;
            for (int i = 0; i < 8; i++)
            {
                double d = Vec.Dot(Vec.Sub(new[] { b[i & 1], b[2 + ((i >> 1) & 1)], b[4 + ((i >> 2) & 1)] }, pos), dop);
                near = Math.Min(near, d);
                far = Math.Max(far, d);
            }
            far = Math.Max(far, 0.01);
            cam.SetClippingRange(Math.Max(near, far * 0.001), far);
        }

        public void Render()
        {
        }

        /// <summary>
        /// Display point (window pixels, y up; z 0 at the near and 1 at the far clipping plane,
        /// linear in depth) to world point.
        /// </summary>
        internal double[] DisplayToWorld(double x, double y, double z)
        {
            // Unlike VTK, whose display z comes from the projection matrix and so is not linear in
            // depth under perspective, z here maps straight onto distance along the view
            // direction.
            vtkCamera cam = GetActiveCamera();
            int[] size = GetSize(), origin = GetOrigin();
            double w = Math.Max(size[0], 1), h = Math.Max(size[1], 1);
            double nx = 2 * (x - origin[0]) / w - 1, ny = 2 * (y - origin[1]) / h - 1;
            double[] range = cam.GetClippingRange();
            double depth = range[0] + z * (range[1] - range[0]);
            double half = HalfHeight(cam, depth);
            double[] p = Vec.Add(cam.GetPosition(), Vec.Scale(cam.GetDirectionOfProjection(), depth));
            p = Vec.Add(p, Vec.Scale(cam.GetRight(), nx * half * w / h));
            return Vec.Add(p, Vec.Scale(cam.GetTrueUp(), ny * half));
        }

        /// <summary>World point to display point, the inverse of DisplayToWorld.</summary>
        internal double[] WorldToDisplay(double[] world)
        {
            vtkCamera cam = GetActiveCamera();
            int[] size = GetSize(), origin = GetOrigin();
            double w = Math.Max(size[0], 1), h = Math.Max(size[1], 1);
            double[] v = Vec.Sub(world, cam.GetPosition());
            double depth = Vec.Dot(v, cam.GetDirectionOfProjection());
            double half = HalfHeight(cam, depth);
            double nx = Vec.Dot(v, cam.GetRight()) / (half * w / h), ny = Vec.Dot(v, cam.GetTrueUp()) / half;
            double[] range = cam.GetClippingRange();
            return new[] { origin[0] + (nx + 1) * w / 2, origin[1] + (ny + 1) * h / 2, (depth - range[0]) / (range[1] - range[0]) };
        }

        /// <summary>Half the view height in world units at that depth.</summary>
        private static double HalfHeight(vtkCamera cam, double depth)
        {
            if (cam.GetParallelProjection() != 0)
                return cam.GetParallelScale();
            return Math.Max(depth, 1e-9) * Math.Tan(cam.GetViewAngle() * Math.PI / 360);
        }
    }

    public class vtkCollection : vtkObject
    {
        private readonly List<vtkObject> items = new List<vtkObject>();

        public static vtkCollection New()
        {
            return new vtkCollection();
        }

        public void AddItem(vtkObject item)
        {
            items.Add(item);
            Modified();
        }

        public void RemoveAllItems()
        {
            items.Clear();
            Modified();
        }

        /// <summary>Puts the item after the i'th one; at the front when i is negative.</summary>
        public void InsertItem(int i, vtkObject item)
        {
            items.Insert(Math.Max(0, Math.Min(i + 1, items.Count)), item);
            Modified();
        }

        public int IsItemPresent(vtkObject item)
        {
            return items.IndexOf(item) + 1;
        }

        public int GetNumberOfItems()
        {
            return items.Count;
        }

        public vtkObject GetItemAsObject(int i)
        {
            return i >= 0 && i < items.Count ? items[i] : null;
        }
    }

    public class vtkRendererCollection : vtkCollection
    {
        public vtkRenderer GetFirstRenderer()
        {
            return GetItemAsObject(0) as vtkRenderer;
        }
    }

    public class vtkPropCollection : vtkCollection
    {
        public static new vtkPropCollection New()
        {
            return new vtkPropCollection();
        }
    }

    public class vtkActorCollection : vtkCollection
    {
        public static new vtkActorCollection New()
        {
            return new vtkActorCollection();
        }
    }

    public class vtkVolumeCollection : vtkCollection
    {
        public static new vtkVolumeCollection New()
        {
            return new vtkVolumeCollection();
        }
    }
}

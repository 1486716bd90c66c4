using System;
using System.Drawing;
using Kitware.VTK;

namespace Melvevan.WS.Renderer.Tests
{
    /// <summary>
    /// Does a host's part for the view tests: builds small volumes of known values, shows one in a
    /// DisplayView2D on a RenderWindowControl, and sends mouse input through the interactor.
    /// </summary>
    internal static class ViewHost
    {
        /// <summary>A short volume through DataHelper; value(x, y, z) gives each voxel.</summary>
        public static vtkImageData Volume(int nx, int ny, int nz, double[] spacing, Func<int, int, int, short> value)
        {
            short[] data = new short[nx * ny * nz];
            for (int z = 0; z < nz; z++)
                for (int y = 0; y < ny; y++)
                    for (int x = 0; x < nx; x++)
                        data[(z * ny + y) * nx + x] = value(x, y, z);
            return DataHelper.ShortToImage(data, new[] { nx, ny, nz }, spacing);
        }

        /// <summary>A control of the given size with a 2D view showing the volume in that orientation.</summary>
        public static DisplayView2D Show2D(vtkImageData volume, int orientation = 2, int width = 200, int height = 200)
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(width, height) };
            DisplayView2D view = new DisplayView2D();
            view.SetRenderWindow(control.RenderWindow);
            view.InitWidget();
            view.SetSliceOrientation(orientation);
            view.ShowImage(volume);
            return view;
        }

        /// <summary>
        /// The display point of a world point (x, y) for a parallel camera looking down z with y up,
        /// as the axial view has it.
        /// </summary>
        public static int[] ToDisplay(DisplayViewBase view, double x, double y)
        {
            vtkCamera camera = view.GetRenderer().GetActiveCamera();
            int[] size = view.GetRenderWindow().GetSize();
            double[] focal = camera.GetFocalPoint();
            double perUnit = size[1] / 2.0 / camera.GetParallelScale();
            return new[]
            {
                (int)Math.Round(size[0] / 2.0 + (x - focal[0]) * perUnit),
                (int)Math.Round(size[1] / 2.0 + (y - focal[1]) * perUnit),
            };
        }

        public static void Press(vtkRenderWindowInteractor iren, int[] p)
        {
            iren.SetEventPosition(p[0], p[1]);
            iren.LeftButtonPressEvent();
        }

        public static void Move(vtkRenderWindowInteractor iren, int[] p)
        {
            iren.SetEventPosition(p[0], p[1]);
            iren.MouseMoveEvent();
        }

        public static void Release(vtkRenderWindowInteractor iren, int[] p)
        {
            iren.SetEventPosition(p[0], p[1]);
            iren.LeftButtonReleaseEvent();
        }

        /// <summary>A left-button press at from, a move to to, and a release there.</summary>
        public static void Drag(vtkRenderWindowInteractor iren, int[] from, int[] to)
        {
            Press(iren, from);
            Move(iren, to);
            Release(iren, to);
        }

        /// <summary>A control of the given size with a 3D view showing the volume through the table.</summary>
        public static DisplayView3D Show3D(vtkImageData volume, Melvevan.WS.Service.VrtLutVtk table, int width = 200, int height = 200)
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(width, height) };
            DisplayView3D view = new DisplayView3D();
            view.SetRenderWindow(control.RenderWindow);
            view.Init();
            view.SetVolumeLUT(table);
            view.ShowVolume(volume);
            return view;
        }

        /// <summary>The display point of a world point for any parallel camera (view up kept square to the view).</summary>
        public static int[] ToDisplay3D(DisplayViewBase view, double x, double y, double z)
        {
            vtkCamera camera = view.GetRenderer().GetActiveCamera();
            int[] size = view.GetRenderWindow().GetSize();
            double[] f = camera.GetFocalPoint(), up = camera.GetViewUp(), d = camera.GetDirectionOfProjection();
            double[] right = { d[1] * up[2] - d[2] * up[1], d[2] * up[0] - d[0] * up[2], d[0] * up[1] - d[1] * up[0] };
            double[] v = { x - f[0], y - f[1], z - f[2] };
            double perUnit = size[1] / 2.0 / camera.GetParallelScale();
            return new[]
            {
                (int)Math.Round(size[0] / 2.0 + (v[0] * right[0] + v[1] * right[1] + v[2] * right[2]) * perUnit),
                (int)Math.Round(size[1] / 2.0 + (v[0] * up[0] + v[1] * up[1] + v[2] * up[2]) * perUnit),
            };
        }
    }
}

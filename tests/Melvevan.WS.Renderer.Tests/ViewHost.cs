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
    }
}

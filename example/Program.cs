/*
 * Reads the DICOM folder named on the command line, prints the image count and the first volume's
 * size and spacing, and then builds a window around it. The view, its corner text and orientation
 * letters, and the line tool are all set up in the form's Shown handler, so they run only once the
 * form and its render control are on screen. The order inside the handler matters: the view is
 * bound to the control's render window and initialised before any image or text is given to it.
 * The line tool takes both the view's interactor and its first image actor. Application.Run blocks
 * until the form closes, and only then does Main return.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Kitware.VTK;
using Melvevan.WS.Renderer;

namespace Melvevan.WS.Renderer.Example
{
    /// <summary>
    /// A host's part: loads the DICOM folder given on the command line, shows its first volume in a
    /// 2D view with corner text and orientation letters, and wires a line tool to the view.
    /// With --exit it closes once the form has been shown.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The folder is the first argument that is not --exit, so the flag may come before or
            // after it; with no other argument, folder is null and the usage text is printed.
            string folder = args.FirstOrDefault(a => a != "--exit");
            bool exitAfterShow = args.Contains("--exit");
            if (folder == null)
            {
                Console.Error.WriteLine("usage: Melvevan.WS.Renderer.Example.exe <dicom folder> [--exit]");
                return 2;
            }

            // Only volume 0 is shown, even when GetImageCount reports more than one.
            ImageData data = ImageDataReader.ReadImageFromDirectory(folder);
            vtkImageData volume = data.GetImage(0);
            int[] dim = volume.GetDimensions();
            double[] spacing = volume.GetSpacing();
            Console.WriteLine($"images: {data.GetImageCount()}");
            Console.WriteLine($"dimensions: {dim[0]} x {dim[1]} x {dim[2]}");
            Console.WriteLine($"spacing: {spacing[0]} x {spacing[1]} x {spacing[2]}");

            Form form = new Form { Text = "Melvevan.WS.Renderer example", ClientSize = new Size(512, 512) };
            RenderWindowControl control = new RenderWindowControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);

            form.Shown += (sender, e) =>
            {
                DisplayView2D view = new DisplayView2D();
                view.SetRenderWindow(control.RenderWindow);
                view.InitWidget();
                view.SetSliceOrientation(2);
                view.ShowImage(volume);

                CornerInfosModel corner = new CornerInfosModel(folder);
                // The unchecked cast keeps the low 16 bits, so a count of 65536 would become 0.
                corner.DicomParas.ImageCount = (ushort)data.GetDicomCount();
                view.InforTextOn();
                view.SetInforText(3, corner.GetLTInfo());
                view.SetInforText(2, corner.GetRTInfo());
                view.SetInforText(0, corner.GetLBInfo());
                view.SetInforText(1, corner.GetRBInfo());
                view.OrientationTextOn();
                // An axial view: P below, L right, A above, R left.
                view.SetOriText(0, "P");
                view.SetOriText(1, "L");
                view.SetOriText(2, "A");
                view.SetOriText(3, "R");
                // The letters are read back in index order 0 to 3, which matches the order in the
                // label and the SetOriText calls above.
                Console.WriteLine("orientation letters, below, right, above, left: " + string.Join(" ", Enumerable.Range(0, 4).Select(view.GetOriText)));
                Console.WriteLine("corner text, upper left:\n" + corner.GetLTInfo());
                Console.WriteLine("corner text, upper right:\n" + corner.GetRTInfo());
                Console.WriteLine("corner text, lower left:\n" + corner.GetLBInfo());
                Console.WriteLine("corner text, lower right:\n" + corner.GetRBInfo());

                ImageLineTool lineTool = new ImageLineTool();
                lineTool.SetInteractor(view.GetInteractor());
                lineTool.SetImageActor(view.GetImageActor(0).GetMaskReslice());
                lineTool.SetVTKImageActor(view.GetImageActor(0).GetImageActor());
                lineTool.EnableOn();
                // The view is shown only after the line tool is enabled on its interactor.
                view.Show();
                Console.WriteLine($"showing slice {view.GetSliceNumber()} of {view.GetSliceMax()}");

                // Closing the form inside Shown makes Application.Run return, so Main returns 0
                // right after the first showing.
                if (exitAfterShow)
                    form.Close();
            };
            Application.Run(form);
            return 0;
        }
    }
}

// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): mappers
// (their input through the pipeline; bounds from it) and the window-to-image filter. Nothing is
// drawn.
using System;
using System.Runtime.InteropServices;

namespace Kitware.VTK
{
    /// <summary>A 3D mapper: its bounds are its input data set's.</summary>
    public class vtkAbstractMapper3D : vtkAlgorithm
    {
        public virtual double[] GetBounds()
        {
            return (GetInputDataObject(0) as vtkDataSet)?.GetBounds();
        }
    }

    public class vtkMapper : vtkAbstractMapper3D
    {
        /// <summary>
        /// Only marks the mapper modified and stores no color mode, whereas VTK sets the mapper's
        /// scalar color mode to its default.
        /// </summary>
        public void SetColorModeToDefault()
        {
            Modified();
        }
    }

    public class vtkPolyDataMapper : vtkMapper
    {
        public static vtkPolyDataMapper New()
        {
            return new vtkPolyDataMapper();
        }

        public vtkPolyData GetInput()
        {
            return GetInputDataObject(0) as vtkPolyData;
        }
    }

    public class vtkAbstractVolumeMapper : vtkAbstractMapper3D
    {
        public vtkDataSet GetInput()
        {
            return GetInputDataObject(0) as vtkDataSet;
        }
    }

    public class vtkGPUVolumeRayCastMapper : vtkAbstractVolumeMapper
    {
        private int blendMode;

        public static vtkGPUVolumeRayCastMapper New()
        {
            return new vtkGPUVolumeRayCastMapper();
        }

        /// <summary>0 composite, 1 maximum intensity.</summary>
        public int GetBlendMode()
        {
            return blendMode;
        }

        public void SetBlendModeToComposite()
        {
            blendMode = 0;
            Modified();
        }

        public void SetBlendModeToMaximumIntensity()
        {
            blendMode = 1;
            Modified();
        }

        /// <summary>
        /// The jittering flag is not kept and changes nothing, whereas VTK turns on ray jittering
        /// for this mapper.
        /// </summary>
        public void UseJitteringOn()
        {
            Modified();
        }
    }

    public class vtkMapper2D : vtkAlgorithm
    {
    }

    public class vtkPolyDataMapper2D : vtkMapper2D
    {
        public static vtkPolyDataMapper2D New()
        {
            return new vtkPolyDataMapper2D();
        }

        public void SetColorModeToDefault()
        {
            Modified();
        }

        public vtkPolyData GetInput()
        {
            return GetInputDataObject(0) as vtkPolyData;
        }
    }

    public class vtkTextMapper : vtkMapper2D
    {
        private string input = "";
        private vtkTextProperty textProperty = vtkTextProperty.New();

        public static vtkTextMapper New()
        {
            return new vtkTextMapper();
        }

        public void SetInput(string text)
        {
            input = text;
            Modified();
        }

        public string GetInput()
        {
            return input;
        }

        public void SetTextProperty(vtkTextProperty p)
        {
            textProperty = p;
            Modified();
        }

        public vtkTextProperty GetTextProperty()
        {
            return textProperty;
        }
    }

    /// <summary>Makes a black RGB image of the window's size (nothing is drawn).</summary>
    public class vtkWindowToImageFilter : vtkAlgorithm
    {
        private vtkRenderWindow input;
        private int components = 3;
        private vtkImageData output = vtkImageData.New();

        public static vtkWindowToImageFilter New()
        {
            return new vtkWindowToImageFilter();
        }

        public void SetInput(vtkRenderWindow window)
        {
            input = window;
            Modified();
        }

        public vtkRenderWindow GetInput()
        {
            return input;
        }

        public void SetInputBufferTypeToRGB()
        {
            components = 3;
            Modified();
        }

        /// <summary>
        /// The argument is ignored, whereas in VTK it chooses whether the front or the back buffer
        /// is read.
        /// </summary>
        public void SetReadFrontBuffer(int r)
        {
            Modified();
        }

        public vtkImageData GetOutput()
        {
            return output;
        }

        public override vtkDataObject GetOutputDataObject(int port)
        {
            return output;
        }

        protected override void Execute()
        {
            int[] size = input?.GetSize() ?? new[] { 0, 0 };
            output = vtkImageData.New();
            output.SetDimensions(size[0], size[1], 1);
            output.AllocateScalars(3, components);
            byte[] pixels = new byte[size[0] * size[1] * components];
            if (pixels.Length > 0)
                Marshal.Copy(pixels, 0, output.GetScalarPointer(), pixels.Length);
        }
    }
}

// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): surface,
// 2D, image, volume and text properties. They keep what is read back from them.
namespace Kitware.VTK
{
    /// <summary>
    /// Property objects that keep colour, surface representation, image window, level and lookup
    /// table, volume transfer functions and lighting, font size and vertical justification for
    /// reading back; every other setter only marks the object modified.
    /// </summary>
    public class vtkProperty : vtkObject
    {
        private double[] color = { 1, 1, 1 };
        private int representation = 2;

        public static vtkProperty New()
        {
            return new vtkProperty();
        }

        public void SetColor(double r, double g, double b)
        {
            color = new[] { r, g, b };
            Modified();
        }

        public void SetColor(double[] c)
        {
            SetColor(c[0], c[1], c[2]);
        }

        public double[] GetColor()
        {
            return (double[])color.Clone();
        }

        public void SetOpacity(double o)
        {
            // The opacity is dropped here, so nothing can read it back; VTK stores it and returns
            // it from GetOpacity.
            Modified();
        }

        public void SetLineWidth(double w)
        {
            Modified();
        }

        public void SetPointSize(double s)
        {
            Modified();
        }

        public int GetRepresentation()
        {
            return representation;
        }

        public void SetRepresentationToPoints()
        {
            representation = 0;
            Modified();
        }

        public void SetRepresentationToSurface()
        {
            representation = 2;
            Modified();
        }
    }

    public class vtkProperty2D : vtkObject
    {
        private double[] color = { 1, 1, 1 };

        public static vtkProperty2D New()
        {
            return new vtkProperty2D();
        }

        public void SetColor(double r, double g, double b)
        {
            color = new[] { r, g, b };
            Modified();
        }

        public void SetColor(double[] c)
        {
            SetColor(c[0], c[1], c[2]);
        }

        public double[] GetColor()
        {
            return (double[])color.Clone();
        }

        public void SetOpacity(double o)
        {
            Modified();
        }

        public void SetLineWidth(double w)
        {
            Modified();
        }
    }

    public class vtkImageProperty : vtkObject
    {
        private double colorWindow = 255;
        private double colorLevel = 127.5;
        private vtkScalarsToColors lookupTable;

        public static vtkImageProperty New()
        {
            return new vtkImageProperty();
        }

        public void SetColorWindow(double w)
        {
            colorWindow = w;
            Modified();
        }

        public double GetColorWindow()
        {
            return colorWindow;
        }

        public void SetColorLevel(double l)
        {
            colorLevel = l;
            Modified();
        }

        public double GetColorLevel()
        {
            return colorLevel;
        }

        public void SetOpacity(double o)
        {
            Modified();
        }

        public void SetLookupTable(vtkScalarsToColors lut)
        {
            lookupTable = lut;
            Modified();
        }

        public vtkScalarsToColors GetLookupTable()
        {
            return lookupTable;
        }
    }

    public class vtkVolumeProperty : vtkObject
    {
        private vtkColorTransferFunction color;
        private vtkPiecewiseFunction scalarOpacity;
        private double ambient = 0.1;
        private double diffuse = 0.7;
        private double specular = 0.2;
        private double specularPower = 10;

        public static vtkVolumeProperty New()
        {
            return new vtkVolumeProperty();
        }

        public void SetColor(vtkColorTransferFunction function)
        {
            color = function;
            Modified();
        }

        public vtkColorTransferFunction GetRGBTransferFunction()
        {
            // Null until SetColor is called, as GetScalarOpacity is until SetScalarOpacity; VTK's
            // getters instead create a default function when none is set.
            return color;
        }

        public void SetScalarOpacity(vtkPiecewiseFunction function)
        {
            scalarOpacity = function;
            Modified();
        }

        public vtkPiecewiseFunction GetScalarOpacity()
        {
            return scalarOpacity;
        }

        public void SetShade(int s)
        {
            Modified();
        }

        public void SetAmbient(double a)
        {
            ambient = a;
            Modified();
        }

        public double GetAmbient()
        {
            return ambient;
        }

        public void SetDiffuse(double d)
        {
            diffuse = d;
            Modified();
        }

        public double GetDiffuse()
        {
            return diffuse;
        }

        public void SetSpecular(double s)
        {
            specular = s;
            Modified();
        }

        public double GetSpecular()
        {
            return specular;
        }

        public void SetSpecularPower(double p)
        {
            specularPower = p;
            Modified();
        }

        public double GetSpecularPower()
        {
            return specularPower;
        }

        public void SetInterpolationTypeToLinear()
        {
            Modified();
        }

        public void SetScalarOpacityUnitDistance(double d)
        {
            Modified();
        }
    }

    public class vtkTextProperty : vtkObject
    {
        private double[] color = { 1, 1, 1 };
        private int fontSize = 12;
        private int verticalJustification;

        public static vtkTextProperty New()
        {
            return new vtkTextProperty();
        }

        public void SetColor(double r, double g, double b)
        {
            color = new[] { r, g, b };
            Modified();
        }

        public void SetColor(double[] c)
        {
            SetColor(c[0], c[1], c[2]);
        }

        public double[] GetColor()
        {
            return (double[])color.Clone();
        }

        public void SetOpacity(double o)
        {
            Modified();
        }

        public void SetFontSize(int s)
        {
            fontSize = s;
            Modified();
        }

        public int GetFontSize()
        {
            return fontSize;
        }

        /// <summary>0 Arial, 1 Courier, 2 Times, 4 a font file.</summary>
        public void SetFontFamily(int f)
        {
            // The family is not stored, so SetFontFamilyToTimes has no lasting effect; VTK keeps
            // the family and returns it from GetFontFamily.
            Modified();
        }

        public void SetFontFamilyToTimes()
        {
            SetFontFamily(2);
        }

        public void SetFontFile(string file)
        {
            Modified();
        }

        public void SetJustificationToLeft()
        {
            Modified();
        }

        public void SetJustificationToRight()
        {
            Modified();
        }

        public void SetVerticalJustificationToBottom()
        {
            verticalJustification = 0;
            Modified();
        }

        public void SetVerticalJustificationToTop()
        {
            verticalJustification = 2;
            Modified();
        }

        /// <summary>0 bottom (the default), 2 top.</summary>
        public int GetVerticalJustification()
        {
            return verticalJustification;
        }
    }
}

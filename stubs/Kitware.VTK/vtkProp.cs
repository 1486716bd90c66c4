// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): props and
// actors. 3D props report bounds from their input and their position, scale and turns.
using System;

namespace Kitware.VTK
{
    public class vtkProp : vtkObject
    {
        private int visibility = 1;
        private int pickable = 1;

        public void SetVisibility(int v)
        {
            visibility = v;
            Modified();
        }

        public int GetVisibility()
        {
            return visibility;
        }

        public void SetPickable(int p)
        {
            pickable = p;
            Modified();
        }

        public int GetPickable()
        {
            return pickable;
        }

        public void PickableOff()
        {
            SetPickable(0);
        }

        /// <summary>xmin, xmax, ymin, ymax, zmin, zmax in world; null for props without bounds.</summary>
        public virtual double[] GetBounds()
        {
            return null;
        }
    }

    public class vtkProp3D : vtkProp
    {
        private double[] position = { 0, 0, 0 };
        private double[] origin = { 0, 0, 0 };
        private double[] scale = { 1, 1, 1 };
        private double[,] rotation = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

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

        public void SetOrigin(double x, double y, double z)
        {
            origin = new[] { x, y, z };
            Modified();
        }

        public double[] GetOrigin()
        {
            return (double[])origin.Clone();
        }

        public void SetScale(double x, double y, double z)
        {
            scale = new[] { x, y, z };
            Modified();
        }

        public void SetScale(double s)
        {
            SetScale(s, s, s);
        }

        /// <summary>Turns the prop about its own z axis (through its origin), right-handed.</summary>
        public void RotateZ(double angle)
        {
            double t = angle * Math.PI / 180, c = Math.Cos(t), s = Math.Sin(t);
            double[,] r = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                r[i, 0] = rotation[i, 0] * c + rotation[i, 1] * s;
                r[i, 1] = -rotation[i, 0] * s + rotation[i, 1] * c;
                r[i, 2] = rotation[i, 2];
            }
            rotation = r;
            Modified();
        }

        /// <summary>Turns about x, y, z in degrees, read as RotateZ, then RotateX, then RotateY.</summary>
        public double[] GetOrientation()
        {
            double[,] r = rotation;
            double x = Math.Atan2(-r[1, 2], Math.Sqrt(r[1, 0] * r[1, 0] + r[1, 1] * r[1, 1]));
            double y = Math.Atan2(r[0, 2], r[2, 2]);
            double z = Math.Atan2(r[1, 0], r[1, 1]);
            return new[] { x * 180 / Math.PI, y * 180 / Math.PI, z * 180 / Math.PI };
        }

        /// <summary>
        /// The transform is not kept and plays no part in GetBounds, unlike VTK, where a user
        /// transform is applied after the prop's own position, orientation and scale.
        /// </summary>
        public void SetUserTransform(vtkLinearTransform transform)
        {
            Modified();
        }

        /// <summary>Bounds of the input before the prop's own placement; null when it has none.</summary>
        protected virtual double[] GetInputBounds()
        {
            return null;
        }

        /// <summary>The input bounds with the 8 corners placed by scale, turn and position.</summary>
        public override double[] GetBounds()
        {
            double[] b = GetInputBounds();
            if (b == null || b[0] > b[1] || b[2] > b[3] || b[4] > b[5])
                return b;
            double[] r = { double.MaxValue, double.MinValue, double.MaxValue, double.MinValue, double.MaxValue, double.MinValue };
            for (int k = 0; k < 8; k++)
            {
                double[] p = { b[k & 1], b[2 + ((k >> 1) & 1)], b[4 + ((k >> 2) & 1)] };
                double[] q = new double[3];
                for (int j = 0; j < 3; j++)
                    q[j] = (p[j] - origin[j]) * scale[j];
                for (int i = 0; i < 3; i++)
                {
                    double v = origin[i] + position[i];
                    for (int j = 0; j < 3; j++)
                        v += rotation[i, j] * q[j];
                    r[2 * i] = Math.Min(r[2 * i], v);
                    r[2 * i + 1] = Math.Max(r[2 * i + 1], v);
                }
            }
            return r;
        }

        /// <summary>Length of the diagonal of the bounds.</summary>
        public double GetLength()
        {
            double[] b = GetBounds() ?? new double[6];
            return Vec.Length(new[] { b[1] - b[0], b[3] - b[2], b[5] - b[4] });
        }

        /// <summary>Brings the mapper's input up to date.</summary>
        public virtual void Update()
        {
        }
    }

    public class vtkActor : vtkProp3D
    {
        private vtkMapper mapper;
        private vtkProperty property;

        public static vtkActor New()
        {
            return new vtkActor();
        }

        public void SetMapper(vtkMapper m)
        {
            mapper = m;
            Modified();
        }

        public vtkMapper GetMapper()
        {
            return mapper;
        }

        public void SetProperty(vtkProperty p)
        {
            property = p;
            Modified();
        }

        public vtkProperty GetProperty()
        {
            return property ?? (property = vtkProperty.New());
        }

        public override void Update()
        {
            mapper?.Update();
        }

        protected override double[] GetInputBounds()
        {
            return mapper?.GetBounds();
        }
    }

    /// <summary>Shows an image (the slices of its display extent); its bounds are the input's.</summary>
    public class vtkImageActor : vtkProp3D
    {
        private readonly vtkImageSliceMapper mapper = new vtkImageSliceMapper();
        private vtkImageProperty property;
        private int[] displayExtent = { 0, -1, 0, -1, 0, -1 };

        public static vtkImageActor New()
        {
            return new vtkImageActor();
        }

        public void SetInputData(vtkImageData image)
        {
            mapper.SetInputData(image);
            Modified();
        }

        public vtkImageData GetInput()
        {
            return mapper.GetInput();
        }

        public vtkImageSliceMapper GetMapper()
        {
            return mapper;
        }

        public void SetDisplayExtent(int x0, int x1, int y0, int y1, int z0, int z1)
        {
            displayExtent = new[] { x0, x1, y0, y1, z0, z1 };
            Modified();
        }

        /// <summary>Shows the whole xy extent of the input at slice z.</summary>
        public void SetZSlice(int z)
        {
            // The xy range is taken as 0 to each dimension minus one, so an input whose extent
            // does not start at 0 gets a shifted range, whereas VTK takes the input's whole
            // extent; with no input this gives 0 to -1, an empty range.
            int[] d = GetInput()?.GetDimensions() ?? new[] { 0, 0, 0 };
            SetDisplayExtent(0, d[0] - 1, 0, d[1] - 1, z, z);
        }

        public int GetZSlice()
        {
            return displayExtent[4];
        }

        /// <summary>The last slice of the input (its extent starts at 0).</summary>
        public int GetWholeZMax()
        {
            return (GetInput()?.GetDimensions()[2] ?? 0) - 1;
        }

        public void SetProperty(vtkImageProperty p)
        {
            property = p;
            Modified();
        }

        public vtkImageProperty GetProperty()
        {
            return property ?? (property = vtkImageProperty.New());
        }

        protected override double[] GetInputBounds()
        {
            return GetInput()?.GetBounds();
        }
    }

    /// <summary>The image actor's mapper: it holds the input image.</summary>
    public class vtkImageSliceMapper : vtkAlgorithm
    {
        public vtkImageData GetInput()
        {
            return GetInputDataObject(0) as vtkImageData;
        }
    }

    public class vtkVolume : vtkProp3D
    {
        private vtkAbstractVolumeMapper mapper;
        private vtkVolumeProperty property;

        public static vtkVolume New()
        {
            return new vtkVolume();
        }

        public void SetMapper(vtkAbstractVolumeMapper m)
        {
            mapper = m;
            Modified();
        }

        public vtkAbstractVolumeMapper GetMapper()
        {
            return mapper;
        }

        public void SetProperty(vtkVolumeProperty p)
        {
            property = p;
            Modified();
        }

        public vtkVolumeProperty GetProperty()
        {
            return property ?? (property = vtkVolumeProperty.New());
        }

        public override void Update()
        {
            mapper?.Update();
        }

        protected override double[] GetInputBounds()
        {
            return mapper?.GetBounds();
        }
    }

    /// <summary>Text that always faces the camera; its bounds are its anchor point.</summary>
    public class vtkBillboardTextActor3D : vtkProp3D
    {
        private string input = "";
        private vtkTextProperty textProperty = vtkTextProperty.New();

        public static vtkBillboardTextActor3D New()
        {
            return new vtkBillboardTextActor3D();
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

        protected override double[] GetInputBounds()
        {
            return new double[6];
        }
    }

    /// <summary>The labelled cube of an orientation marker: keeps its face texts.</summary>
    public class vtkAnnotatedCubeActor : vtkProp3D
    {
        /// <summary>Face texts in the order x+, x-, y+, y-, z+, z-; text turns about x, y, z.</summary>
        private readonly string[] faceTexts = { "X+", "X-", "Y+", "Y-", "Z+", "Z-" };
        private readonly double[] faceTextRotations = new double[3];
        private readonly vtkProperty cubeProperty = vtkProperty.New();
        private readonly vtkProperty textEdgesProperty = vtkProperty.New();

        public static vtkAnnotatedCubeActor New()
        {
            return new vtkAnnotatedCubeActor();
        }

        /// <summary>
        /// These face text setters and the rotation setters below store their value without calling
        /// Modified, whereas VTK's setters mark the actor modified when the value changes.
        /// </summary>
        public void SetXPlusFaceText(string t) { faceTexts[0] = t; }
        public void SetXMinusFaceText(string t) { faceTexts[1] = t; }
        public void SetYPlusFaceText(string t) { faceTexts[2] = t; }
        public void SetYMinusFaceText(string t) { faceTexts[3] = t; }
        public void SetZPlusFaceText(string t) { faceTexts[4] = t; }
        public void SetZMinusFaceText(string t) { faceTexts[5] = t; }
        public void SetXFaceTextRotation(double a) { faceTextRotations[0] = a; }
        public void SetYFaceTextRotation(double a) { faceTextRotations[1] = a; }
        public void SetZFaceTextRotation(double a) { faceTextRotations[2] = a; }

        public vtkProperty GetCubeProperty()
        {
            return cubeProperty;
        }

        public vtkProperty GetTextEdgesProperty()
        {
            return textEdgesProperty;
        }

        protected override double[] GetInputBounds()
        {
            return new[] { -0.5, 0.5, -0.5, 0.5, -0.5, 0.5 };
        }
    }

    /// <summary>A prop drawn in display coordinates; its position is in pixels.</summary>
    public class vtkActor2D : vtkProp
    {
        private vtkMapper2D mapper;
        private vtkProperty2D property;
        private double[] position = { 0, 0 };

        public static vtkActor2D New()
        {
            return new vtkActor2D();
        }

        public void SetMapper(vtkMapper2D m)
        {
            mapper = m;
            Modified();
        }

        public vtkMapper2D GetMapper()
        {
            return mapper;
        }

        public void SetPosition(double x, double y)
        {
            position = new[] { x, y };
            Modified();
        }

        public double[] GetPosition()
        {
            return (double[])position.Clone();
        }

        public vtkProperty2D GetProperty()
        {
            return property ?? (property = vtkProperty2D.New());
        }

        public void SetProperty(vtkProperty2D p)
        {
            property = p;
            Modified();
        }
    }

    /// <summary>A placing transform; props keep it as their user transform.</summary>
    public class vtkLinearTransform : vtkObject
    {
    }
}

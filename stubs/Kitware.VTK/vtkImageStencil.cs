// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): copies the
// input image; points outside the stencil (inside it, when reversed) take the background value.
namespace Kitware.VTK
{
    public class vtkImageStencil : vtkAlgorithm
    {
        private readonly vtkImageData output = new vtkImageData();
        private vtkImageStencilData stencilData;
        private vtkAlgorithmOutput stencilConnection;
        private int reverseStencil;
        private double backgroundValue = 1;

        public static vtkImageStencil New()
        {
            return new vtkImageStencil();
        }

        public void SetStencilData(vtkImageStencilData stencil)
        {
            stencilData = stencil;
            stencilConnection = null;
            Modified();
        }

        public void SetStencilConnection(vtkAlgorithmOutput port)
        {
            stencilConnection = port;
            stencilData = null;
            Modified();
        }

        public void ReverseStencilOn()
        {
            reverseStencil = 1;
            Modified();
        }

        public void ReverseStencilOff()
        {
            reverseStencil = 0;
            Modified();
        }

        public void SetBackgroundValue(double v)
        {
            backgroundValue = v;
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
            vtkImageData input = (vtkImageData)GetInputDataObject(0);
            vtkImageStencilData stencil = stencilData;
            if (stencilConnection != null)
            {
                stencilConnection.GetProducer().Update();
                stencil = (vtkImageStencilData)stencilConnection.GetProducer().GetOutputDataObject(0);
            }
            output.DeepCopy(input);
            int[] e = output.GetExtent();
            int components = output.GetNumberOfScalarComponents();
            int index = 0;
            for (int z = e[4]; z <= e[5]; z++)
                for (int y = e[2]; y <= e[3]; y++)
                    for (int x = e[0]; x <= e[1]; x++)
                    {
                        bool inside = stencil != null && stencil.IsInside(x, y, z);
                        if (inside == (reverseStencil != 0))
                        {
                            for (int c = 0; c < components; c++)
                                output.Write(index + c, backgroundValue);
                        }
                        index += components;
                    }
        }
    }
}

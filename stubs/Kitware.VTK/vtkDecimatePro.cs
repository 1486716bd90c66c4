// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): no decimation
// is done; the output is the input unchanged.
namespace Kitware.VTK
{
    public class vtkDecimatePro : vtkPolyDataAlgorithm
    {
        public static vtkDecimatePro New()
        {
            return new vtkDecimatePro();
        }

        public void SetTargetReduction(double r)
        {
            Modified();
        }

        protected override void Execute()
        {
            GetOutput().DeepCopy(GetInputDataObject(0));
        }
    }
}

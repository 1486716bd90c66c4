// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): keeps its
// target reduction; no decimation is done, the output is the input unchanged.
namespace Kitware.VTK
{
    public class vtkDecimatePro : vtkPolyDataAlgorithm
    {
        private double targetReduction = 0.9;

        public static vtkDecimatePro New()
        {
            return new vtkDecimatePro();
        }

        public void SetTargetReduction(double r)
        {
            targetReduction = r;
            Modified();
        }

        public double GetTargetReduction()
        {
            return targetReduction;
        }

        protected override void Execute()
        {
            GetOutput().DeepCopy(GetInputDataObject(0));
        }
    }
}

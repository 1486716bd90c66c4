// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the
// information that carries a scalar type and component count to vtkImageData.AllocateScalars.
namespace Kitware.VTK
{
    public class vtkInformation : vtkObject
    {
        public static vtkInformation New()
        {
            return new vtkInformation();
        }

        /// <summary>Scalar type code; double (11) until set.</summary>
        internal int ScalarType { get; set; } = 11;

        internal int Components { get; set; } = 1;
    }
}

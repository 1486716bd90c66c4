// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the output
// has no glyph geometry, and the text is not kept.
namespace Kitware.VTK
{
    public class vtkVectorText : vtkPolyDataAlgorithm
    {
        public static vtkVectorText New()
        {
            return new vtkVectorText();
        }

        public void SetText(string t)
        {
            Modified();
        }
    }
}

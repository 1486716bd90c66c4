// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): keeps its
// text; the output has no glyph geometry.
namespace Kitware.VTK
{
    public class vtkVectorText : vtkPolyDataAlgorithm
    {
        private string text;

        public static vtkVectorText New()
        {
            return new vtkVectorText();
        }

        public void SetText(string t)
        {
            text = t;
            Modified();
        }

        public string GetText()
        {
            return text;
        }
    }
}

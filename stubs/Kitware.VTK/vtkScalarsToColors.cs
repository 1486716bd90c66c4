// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the base of
// the tables that map a scalar to a colour.
namespace Kitware.VTK
{
    public abstract class vtkScalarsToColors : vtkObject
    {
    }
}

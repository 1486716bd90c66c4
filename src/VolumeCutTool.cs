/*
 * Forwards each call to the VolumeCutter it creates. SetVolumeView must run before EnableOn, since
 * it hands the cutter the view's render window and first volume, which the cutter uses to hook
 * mouse events and swap mapper input.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
  public class VolumeCutTool
  {
    private VolumeCutter volumeCutter;

    private DisplayView3D volumeView;
    private vtkImageData imgData;

    public VolumeCutTool()
    {
      volumeCutter = new VolumeCutter();
    }

    public void SetVolumeView(DisplayView3D v)
    {
      volumeView = v;
      volumeCutter.SetRenderWindow(volumeView.GetRenderWindow());
      volumeCutter.SetVolume(volumeView.GetVolume(0));
    }

    public void SetImageData(vtkImageData img)
    {
      imgData = img;
      volumeCutter.SetImageData(img);
    }

    public void SetOriData(vtkImageData img)
    {
      volumeCutter.SetOriData(img);
    }

    public void EnableOn()
    {
      volumeCutter.EnableOn();
    }

    public void EnableOff()
    {
      volumeCutter.EnableOff();
    }

    public void Reset()
    {
      volumeCutter.Reset();
    }

    public void Clear()
    {
      // Resets the cutter's history and restores its data, then drops only this wrapper's image
      // reference.
      volumeCutter.Reset();
      imgData = null;
    }

    public void SetCutMode(int m)
    {
      volumeCutter.SetCutMode(m);
    }

    public void SetBoneMask(System.Collections.Generic.List<int> list)
    {
      volumeCutter.SetBonePixelList(list);
    }

    public void Back()
    {
      volumeCutter.Back();
    }

    public void Redo()
    {
      volumeCutter.Redo();
    }

    public vtkImageData GetCurrentData()
    {
      return volumeCutter.GetImageData();
    }
  }
}

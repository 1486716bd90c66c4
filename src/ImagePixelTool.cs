/*
 * Places value markers on a 2D image and labels each with the image scalar under it. A left press
 * where no marker is hit creates a marker at the picked world position, while a press on an
 * existing marker selects it for dragging. Mouse moves carry the selected marker and resample its
 * value, and release or moving off every prop ends the drag. Press, move and release share
 * pickedActor as the drag state, and each marker keeps the slice number it was made on so
 * ResetVisibleBySlice can show only the current slice's markers.
 */
namespace Melvevan.WS.Renderer
{
  using Kitware.VTK;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// 图像鼠标指针工具 用于获取像素坐标和像素值
  /// </summary>
  public class ImagePixelTool : ImageToolBase2D
  {
    /// <summary>
    /// 2D物体拾取器
    /// </summary>
    private vtkPropPicker propPicker;

    /// <summary>
    /// 新的指针Actor
    /// </summary>
    private PixelToolActor newActor;

    /// <summary>
    /// 拖动的指针Actor
    /// </summary>
    private PixelToolActor pickedActor;

    /// <summary>
    /// 指针总列表
    /// </summary>
    protected List<PixelToolActor> pixelList;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ImagePixelTool()
    {
      // One picker is reused by every press and move event.
      propPicker = vtkPropPicker.New();
      this.pixelList = new List<PixelToolActor>();
    }

    /// <summary>
    /// 根据切片显示
    /// </summary>
    public void ResetVisibleBySlice()
    {
      var count = this.pixelList.Count();
      if (count == 0)
      {
        return;
      }

      // Markers of other slices are hidden, not removed, so they reappear when their slice is
      // shown again.
      var sliceNum = this.imageActor.GetSliceNumber();
      for (int i = 0; i < count; i++)
      {
        var actor = this.pixelList.ElementAt(i);
        if (actor.GetSliceNumber() == sliceNum)
        {
          actor.SetVisible(1);
        }
        else
        {
          actor.SetVisible(0);
        }
      }
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
      // Each marker's own Clear runs before the list is emptied, so FindActor matches nothing
      // until new markers are created.
      this.newActor = null;
      this.pickedActor = null;
      var count = this.pixelList.Count();
      for (int i = 0; i < count; i++)
      {
        var actor = this.pixelList.ElementAt(i);
        actor.Clear();
      }

      this.pixelList.Clear();
    }

    /// <summary>
    /// 创建图钉
    /// </summary>
    private void CreateActor()
    {
      // Records the current slice number for ResetVisibleBySlice and leaves the marker in newActor
      // for the caller to position and label.
      this.newActor = new PixelToolActor();
      this.pixelList.Add(this.newActor);
      this.newActor.SetSliceNumber(this.imageActor.GetSliceNumber());
      this.newActor.SetRenderer(this.windowRenderer);
      this.newActor.InitActor();
    }

    /// <summary>
    /// 查找图钉
    /// </summary>
    /// <param name="p">物体</param>
    /// <returns>图钉</returns>
    private PixelToolActor FindActor(vtkProp3D p)
    {
      // Linear search that compares the picked prop by reference with each marker's actor and
      // returns the first match, or null.
      PixelToolActor pa = null;
      var count = this.pixelList.Count();
      for (int i = 0; i < count; i++)
      {
        if (p == this.pixelList.ElementAt(i).GetActor())
        {
          pa = this.pixelList.ElementAt(i);
          break;
        }
      }

      return pa;
    }

    /// <summary>
    /// 鼠标左键按下
    /// </summary>
    /// <param name="sender">WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      int x = this.windowInteractor.GetEventPosition()[0];
      int y = this.windowInteractor.GetEventPosition()[1];
      // A miss (Pick returns 0) ignores the press entirely, so any previous selection stays
      // highlighted.
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) == 0)
      {
        return;
      }

      if (pickedActor != null)
      {
        pickedActor.SetColor(this.defaultColor);
        pickedActor = null;
      }

      var prop3D = this.propPicker.GetProp3D();
      if (prop3D != null)
      {
        this.pickedActor = this.FindActor(prop3D);
        if (this.pickedActor != null)
        {
          // The dragged marker is made unpickable so the picks during the drag report the position
          // of what lies beneath it rather than the marker itself.
          this.pickedActor.SetPickable(0);
          this.pickedActor.SetColor(this.selectedColor);

          this.windowInteractor.Render();
          return;
        }
      }

      var position = this.propPicker.GetPickPosition();
      this.CreateActor();
      this.newActor.SetColor(this.defaultColor);
      this.newActor.SetPosition(position[0], position[1], position[2]);

      var image = this.imageActor.GetOutput();

      // Column and row come from dividing the world position by the spacing and rounding to
      // nearest: with spacing 0.5, a position of 12.6 gives 25.2 and column 25.
      int col = System.Convert.ToInt32(position[0] / image.GetSpacing()[0]);
      int row = System.Convert.ToInt32(position[1] / image.GetSpacing()[1]);

      // Reads component 0 at z index 0 of the actor's output.
      var value = image.GetScalarComponentAsDouble(col, row, 0, 0);
      this.newActor.SetInforText(value.ToString());

      this.newActor.UpdateText();
      // newActor is dropped at once, so following moves do not drag a new marker; only a marker
      // picked on press follows the mouse.
      newActor = null;
      this.windowInteractor.Render();
    }

    /// <summary>
    /// 鼠标左键释放
    /// </summary>
    /// <param name="sender">调用WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // Ends a drag by restoring the default colour and pickability.
      if (pickedActor != null)
      {
        pickedActor.SetColor(this.defaultColor);
        pickedActor.SetPickable(1);
        pickedActor = null;
      }
    }

    /// <summary>
    /// 鼠标移动事件
    /// </summary>
    /// <param name="sender">WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      var eventPos = this.windowInteractor.GetEventPosition();
      var x = eventPos[0];
      var y = eventPos[1];
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) == 0)
      {
        // When the cursor leaves every prop the drag is dropped and the marker made pickable again.
        if (pickedActor != null)
        {
          this.pickedActor.SetColor(this.defaultColor);
          this.pickedActor.SetPickable(1);
          this.pickedActor = null;
        }

        return;
      }

      var position = this.propPicker.GetPickPosition();
      // With no selected marker, a move only re-renders.
      if (this.pickedActor != null)
      {
        this.pickedActor.SetPosition(position[0], position[1], position[2]);

        var image = this.imageActor.GetOutput();

        int col = System.Convert.ToInt32(position[0] / image.GetSpacing()[0]);
        int row = System.Convert.ToInt32(position[1] / image.GetSpacing()[1]);

        var value = image.GetScalarComponentAsDouble(col, row, 0, 0);
        pickedActor.SetInforText(value.ToString());

        this.pickedActor.UpdateText();
      }

      this.windowInteractor.Render();
    }
  }
}

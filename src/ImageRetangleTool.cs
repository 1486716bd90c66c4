/*
 * Draws rectangular regions on a 2D image and labels each with the mean and standard deviation of
 * the pixels inside and the rectangle's area. A press where no rectangle is hit creates one at the
 * picked point in actor state 1, moves stretch its second corner, and release switches it to state
 * 2, makes it pickable and computes the statistics. A press on or near an existing rectangle
 * selects it, and its pick state then steers each move: 0 drops the selection, 1 moves a corner, 2
 * moves the whole rectangle and 3 moves only the label. Every move hides all corner handles, then
 * shows those of the rectangle near the cursor.
 */
namespace Melvevan.WS.Renderer
{
  using Kitware.VTK;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// 图像矩形工具
  /// </summary>
  public class ImageRetangleTool : ImageToolBase2D
  {
    /// <summary>
    /// 新矩形
    /// </summary>
    protected RectangleToolActor newRect;

    /// <summary>
    /// 拾取的矩形
    /// </summary>
    protected RectangleToolActor pickedRect;

    /// <summary>
    /// 矩形列表
    /// </summary>
    protected List<RectangleToolActor> rectList;

    /// <summary>
    /// 2D物体拾取器
    /// </summary>
    protected vtkPropPicker propPicker;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ImageRetangleTool()
    {
      this.rectList = new List<RectangleToolActor>();
      this.propPicker = new vtkPropPicker();
      // Marks this tool as the rectangle tool in the inherited toolState.
      this.toolState = OperationToolState.Rectangle;
    }

    /// <summary>
    /// 重定义可见性
    /// </summary>
    public void ResetVisibleBySlice()
    {
      var count = this.rectList.Count();
      var sliceNum = this.imageActor.GetSliceNumber();
      for (int i = 0; i < count; i++)
      {
        var actor = this.rectList.ElementAt(i);
        if (actor.GetSliceNumber() == sliceNum)
        {
          actor.SetVisible(1);
          // Corner handles start hidden on the shown slice; mouse moves reveal them near the
          // cursor.
          actor.SetPointVisible(0);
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
    public virtual void Clear()
    {
      this.newRect = null;
      this.pickedRect = null;
      var count = this.rectList.Count();
      for (int i = 0; i < count; i++)
      {
        var rect = this.rectList.ElementAt(i);
        rect.Clear();
      }

      this.rectList.Clear();
    }

    /// <summary>
    /// 生成一个边框
    /// </summary>
    private void CreateBorder()
    {
      // The second corner starts 0.1 beyond the first, so the rectangle has a non-zero size before
      // the first move; the label starts hidden, 1 unit past the press point.
      this.newRect = new RectangleToolActor();
      this.rectList.Add(this.newRect);
      this.newRect.SetRenderer(this.windowRenderer);
      this.newRect.InitActor();
      this.newRect.SetPoint1(this.propPicker.GetPickPosition()[0], this.propPicker.GetPickPosition()[1], this.backPointHeight);
      this.newRect.SetPoint2(this.propPicker.GetPickPosition()[0] + 0.1, this.propPicker.GetPickPosition()[1] + 0.1, this.backActorHeight);
      this.newRect.SetSliceNumber(this.imageActor.GetSliceNumber());
      this.newRect.SetTextPosition(
          this.propPicker.GetPickPosition()[0] + 1,
          this.propPicker.GetPickPosition()[1] + 1,
          this.backPointHeight);
      this.newRect.SetVisible(1);
      this.newRect.SetTextVisible(0);
      this.newRect.UpdateActor();

      // 移动时操作不是新的，所有不可拾取
      this.newRect.SetPickable(0);
      // State 1 marks the rectangle as still being drawn; MouseMoveEvt stretches it and
      // LeftButtonReleaseEvt finishes it only in this state.
      this.newRect.SetActorState(1);
      this.newRect.SetColor(this.defaultColor);
    }

    /// <summary>
    /// Returns the first rectangle whose IsPicked claims the prop, or null for a null prop or no
    /// match, so PickActor's result can be passed in directly.
    /// </summary>
    protected RectangleToolActor FindActor(vtkProp3D t)
    {
      if (t == null)
      {
        return null;
      }

      RectangleToolActor ra = null;
      RectangleToolActor rect = null;
      var count = this.rectList.Count();
      for (int i = 0; i < count; i++)
      {
        rect = this.rectList.ElementAt(i);
        if (rect.IsPicked(t))
        {
          ra = rect;
          break;
        }
      }

      return ra;
    }

    /// <summary>
    /// 计算均值和方差
    /// </summary>
    /// <param name="actor">操作的actor</param>
    private void ComputeRectInfoText(RectangleToolActor actor)
    {
      // The rectangle's data is rasterised into a stencil over a byte mask with the image's
      // dimensions and spacing and origin 0; with ReverseStencilOn and background 100, the voxels
      // inside the rectangle become 100 and only those are counted.
      var image = this.imageActor.GetOutput();
      var dims = image.GetDimensions();
      var spac = image.GetSpacing();
      using var maskData = DataHelper.CreateByteData(dims, spac, true);
      var bounds = actor.GetActorData().GetBounds();
      var extent = maskData.GetExtent();
      using vtkPolyDataToImageStencil polyDataToImageStencil = vtkPolyDataToImageStencil.New();
      polyDataToImageStencil.SetInputData(actor.GetActorData());
      polyDataToImageStencil.SetOutputOrigin(0, 0, 0);
      polyDataToImageStencil.SetOutputSpacing(spac[0], spac[1], spac[2]);
      polyDataToImageStencil.SetOutputWholeExtent(extent[0], extent[1], extent[2], extent[3], extent[4], extent[5]);
      polyDataToImageStencil.Update();

      using vtkImageStencil imageStencil = vtkImageStencil.New();
      imageStencil.SetInputData(maskData);
      imageStencil.SetStencilConnection(polyDataToImageStencil.GetOutputPort());
      imageStencil.ReverseStencilOn();
      imageStencil.SetBackgroundValue(100);
      imageStencil.Update();

      // Both arrays share the same index, so voxel i of the mask stands for voxel i of the image.
      var stencilarr = DataHelper.GetByteArray(imageStencil.GetOutput());
      var imagearr = DataHelper.GetShortArray(this.imageActor.GetOutput());
      var voxelCount = stencilarr.Count();
      var count = 0;
      var sum = 0;
      for (int i = 0; i < voxelCount; i++)
      {
        if (stencilarr[i] == 100)
        {
          count = count + 1;
          sum = sum + imagearr[i];
        }
      }

      if (count == 0)
      {
        count = count + 1;
      }

      // Integer division truncates: a sum of 1003 over 4 pixels gives a mean of 250; an empty
      // region has its count forced to 1 above and reports mean 0 and 1px.
      var mean = sum / count;
      double sd = 0;
      for (int i = 0; i < voxelCount; i++)
      {
        if (stencilarr[i] == 100)
        {
          sd = (imagearr[i] - mean) * (double)(imagearr[i] - mean) + sd;
        }
      }

      // Population SD rounded to one decimal; the area text comes from the rectangle's GetArea,
      // not from the pixel count.
      sd = Math.Round(Math.Sqrt(sd / count), 1);
      var meanText = "Mean:" + mean.ToString() + ",SD:" + sd.ToString("0.0")
        + "\r\nArea:" + actor.GetArea().ToString("0.0")
        + "cm²(" + count.ToString() + "px)";
      actor.SetInforText(meanText);
      actor.UpdateText();
      actor.SetTextVisible(1);
    }

    /// <summary>
    /// Shows the corner handles of only the first visible rectangle whose IsNearPoint accepts the
    /// position; hidden rectangles are skipped.
    /// </summary>
    private void ScanPointVisible(double x, double y, double z)
    {
      var count = this.rectList.Count();
      for (int i = 0; i < count; i++)
      {
        var ra = this.rectList.ElementAt(i);
        if (ra.GetVisible() != 0)
        {
          if (ra.IsNearPoint(x, y, z))
          {
            ra.SetPointVisible(1);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Applies to every rectangle, whether visible or not.
    /// </summary>
    private void SetPointsVisible(int b)
    {
      var count = this.rectList.Count();
      for (int i = 0; i < count; i++)
      {
        var ra = this.rectList.ElementAt(i);
        ra.SetPointVisible(b);
      }
    }

    /// <summary>
    /// 拾取物体
    /// </summary>
    /// <param name="x">点击位置x</param>
    /// <param name="y">点击位置y</param>
    /// <returns>拖拽的物体</returns>
    private vtkProp3D PickActor(int x, int y)
    {
      using vtkPropPicker picker = vtkPropPicker.New();
      // Probes up to 9 pixels from the click in +y, +x, -y, -x order at each distance and returns
      // the first prop other than the image actor, or null.
      for (int i = 1; i < 10; i++)
      {
        picker.Pick(x, y + i, 0.0, this.windowRenderer);
        if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
        {
          return picker.GetProp3D();
        }

        picker.Pick(x + i, y, 0.0, this.windowRenderer);
        if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
        {
          return picker.GetProp3D();
        }

        picker.Pick(x, y - i, 0.0, this.windowRenderer);
        if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
        {
          return picker.GetProp3D();
        }

        picker.Pick(x - i, y, 0.0, this.windowRenderer);
        if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
        {
          return picker.GetProp3D();
        }
      }

      return null;
    }

    /// <summary>
    /// 鼠标左键按下
    /// </summary>
    /// <param name="sender">调用WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      int x = this.windowInteractor.GetEventPosition()[0];
      int y = this.windowInteractor.GetEventPosition()[1];

      // Any previous selection is restored before the new pick.
      if (this.pickedRect != null)
      {
        // 左击按下时把原来选中的强调框设置为可拾取
        this.pickedRect.SetPickable(1);
        this.pickedRect.SetColor(this.defaultColor);
        this.pickedRect.SetPickState(0);
        this.pickedRect = null;
      }

      // 拾取物体
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) != 0)
      {
        var prop3D = this.propPicker.GetProp3D();
        if (prop3D != null)
        {
          this.pickedRect = this.FindActor(prop3D);
          if (this.pickedRect == null)
          {
            // When the direct hit belongs to no rectangle, nearby pixels are tried before a new
            // rectangle is created.
            this.pickedRect = this.FindActor(this.PickActor(x, y));
          }

          if (this.pickedRect != null)
          {
            this.pickedRect.SetColor(this.selectedColor);

            // 设成当前强调编辑框
            this.pickedRect.SetPickable(0);
          }
          else
          {
            // Reached only when the pick hit some prop, but neither that prop nor anything within
            // 9 pixels belongs to a rectangle.
            this.CreateBorder();
          }
        }
      }

      this.windowInteractor.Render();
    }

    /// <summary>
    /// 鼠标左键释放
    /// </summary>
    /// <param name="sender">调用WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      ((vtkInteractorStyle)this.windowInteractor.GetInteractorStyle()).OnLeftButtonUp();

      int x = this.windowInteractor.GetEventPosition()[0];
      int y = this.windowInteractor.GetEventPosition()[1];
      if (this.newRect != null)
      {
        // 仅当操作新对象时有效
        if (this.newRect.GetActorState() == 1)
        {
          // CreateBorder made the rectangle unpickable while it was being drawn; it becomes
          // pickable once finished.
          this.newRect.SetPickable(1);

          // 显示坐标点
          this.newRect.SetActorVisible(1);

          // 释放最后一次的坐标
          this.newRect.SetActorState(2);
          this.newRect.UpdateTextPosition();
          this.newRect.SetColor(this.defaultColor);

          // 计算均值和方差
          this.ComputeRectInfoText(this.newRect);
          // Cleared so later moves no longer stretch this rectangle.
          this.newRect = null;
          this.windowInteractor.Render();
        }
      }

      // 判断当前操作是否为拖拽
      if (this.pickedRect != null)
      {
        // 操作编辑框完成后生成强调框
        this.pickedRect.SetPickable(1);
        this.pickedRect.SetColor(this.defaultColor);
        // pickedRect stays set with pick state 0, so the next mouse move drops it through the
        // state-0 branch.
        this.pickedRect.SetPickState(0);
        this.windowInteractor.Render();
      }
    }

    /// <summary>
    /// 鼠标移动事件
    /// </summary>
    /// <param name="sender">WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      int x = this.windowInteractor.GetEventPosition()[0];
      int y = this.windowInteractor.GetEventPosition()[1];

      // 鼠标离开则关闭可见
      this.SetPointsVisible(0);

      // 选中提示显示点
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) != 0)
      {
        var position = this.propPicker.GetPickPosition();
        // 如果是新建的矩形框
        if (this.newRect != null)
        {
          // 新建矩形时且未释放
          if (this.newRect.GetActorState() == 1)
          {
            // The second corner follows the full picked position, z included.
            this.newRect.SetPoint2(this.propPicker.GetPickPosition()[0],
                  this.propPicker.GetPickPosition()[1], this.propPicker.GetPickPosition()[2]);
            this.newRect.UpdateActor();

            // 移动鼠标仅显示不计算
            this.newRect.SetVisible(1);
            this.windowInteractor.Render();
            return;
          }
        }

        // 如果是拖拽
        if (this.pickedRect != null)
        {
          // 只是操作强调编辑框, 如果你没有操作到类型，点击一下释放消失,否则计算完成后生成强调框
          if (this.pickedRect.GetPickState() == 0)
          {
            // A pick state of 0, which release also sets, drops the selection and sets the
            // rectangle's actor state to 2.
            this.pickedRect.SetActorState(2);
            this.pickedRect.SetColor(this.defaultColor);
            this.pickedRect = null;
            this.windowInteractor.Render();
            return;
          }

          // 如果是拿住点
          if (this.pickedRect.GetPickState() == 1)
          {
            var lastPos = this.windowInteractor.GetLastEventPosition();
            // The grabbed corner moves to the picked x and y at pointHeight and the statistics are
            // recomputed; with no return, the move continues to the handle scan and render below.
            this.pickedRect.MovePoint(position[0], position[1], this.pointHeight);
            this.pickedRect.UpdateActor();
            this.pickedRect.SetColor(this.selectedColor);

            // 计算均值和方差
            this.ComputeRectInfoText(this.pickedRect);
          }

          // 如果拿住actor
          if (this.pickedRect.GetPickState() == 2)
          {
            var lastPos = this.windowInteractor.GetLastEventPosition();
            using vtkPropPicker lastPicker = vtkPropPicker.New();
            // Moves by the world distance between the previous and current event positions, each
            // found by a pick: previous x 10.0 and current x 12.5 shift it by 2.5; if the previous
            // position hits nothing, this step is skipped.
            if (lastPicker.Pick(lastPos[0], lastPos[1], 0.0, this.windowRenderer) != 0)
            {
              var lastWorldPos = lastPicker.GetPickPosition();
              this.pickedRect.MoveActor(
                  position[0] - lastWorldPos[0],
                  position[1] - lastWorldPos[1],
                  this.actorHeight);
              this.ComputeRectInfoText(this.pickedRect);
            }
          }

          // 如果只拿住文本
          if (this.pickedRect.GetPickState() == 3)
          {
            var worldPosition = this.propPicker.GetPickPosition();
            this.pickedRect.SetTextPosition(worldPosition[0], worldPosition[1], worldPosition[2]);
            this.windowInteractor.Render();
            return;
          }
        }

        // After drawing, dragging or hovering, handles reappear on the rectangle near the cursor.
        this.ScanPointVisible(this.propPicker.GetPickPosition()[0],
                  this.propPicker.GetPickPosition()[1], this.propPicker.GetPickPosition()[2]);
        this.windowInteractor.Render();
      }
    }
  }
}

/*
 * Draws freehand polygon regions on a 2D image and labels each with the mean, standard deviation
 * and area of the pixels inside. A press where no polygon is hit starts a polygon, each following
 * mouse move appends the picked point, and release closes it, puts its label at the last point and
 * computes the statistics. A press on or near an existing polygon selects it, and during moves the
 * polygon's pick state decides whether the whole shape moves (2, statistics recomputed) or only
 * its label (3). Otherwise a move highlights the polygon under the cursor, so pickedPolygon serves
 * as both hover and drag state.
 */
namespace Melvevan.WS.Renderer
{
  using Kitware.VTK;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// 图像多边形工具
  /// </summary>
  public class ImagePolygonTool : ImageToolBase2D
  {
    /// <summary>
    /// 2D物体拾取器
    /// </summary>
    protected vtkPropPicker propPicker;

    /// <summary>
    /// 多边形列表
    /// </summary>
    protected List<PolygonToolActor> polygonList;

    /// <summary>
    /// 切片列表
    /// </summary>
    protected List<PolygonToolActor> sliceList;

    /// <summary>
    /// 拖动的多边形
    /// </summary>
    protected PolygonToolActor pickedPolygon;

    /// <summary>
    /// 新多边形
    /// </summary>
    protected PolygonToolActor newPolygon;

    /// <summary>
    /// 构造函数
    /// </summary>
    public ImagePolygonTool()
    {
      this.polygonList = new List<PolygonToolActor>();
      // sliceList is the buffer that GetToolsBySlice refills on each call.
      this.sliceList = new List<PolygonToolActor>();
      this.propPicker = vtkPropPicker.New();
    }

    /// <summary>
    /// 重定义可见性
    /// </summary>
    public void ResetVisibleBySlice()
    {
      var count = this.polygonList.Count();
      var sliceNum = this.imageActor.GetSliceNumber();
      for (int i = 0; i < count; i++)
      {
        var actor = this.polygonList.ElementAt(i);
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
    /// 当前切片的所有工具
    /// </summary>
    /// <param name="slice">切片</param>
    /// <returns>返回工具</returns>
    public List<PolygonToolActor> GetToolsBySlice(int slice)
    {
      // Returns the shared sliceList, not a copy: a later call or Clear changes a list already
      // handed out.
      this.sliceList.Clear();
      var count = this.polygonList.Count();
      for (int i = 0; i < count; i++)
      {
        var actor = this.polygonList.ElementAt(i);
        if (actor.GetSliceNumber() == slice)
        {
          this.sliceList.Add(actor);
        }
      }

     return this.sliceList;
    }

    /// <summary>
    /// 清除
    /// </summary>
    public virtual void Clear()
    {
      this.pickedPolygon = null;
      this.newPolygon = null;
      this.sliceList.Clear();
      var count = this.polygonList.Count();
      for (int i = 0; i < count; i++)
      {
        var polygon = this.polygonList.ElementAt(i);

        polygon.Clear();
      }

      this.polygonList.Clear();
    }

    /// <summary>
    /// 找到多边形
    /// </summary>
    /// <param name="t">拖拽的物体</param>
    /// <returns>多边形</returns>
    protected PolygonToolActor FindActor(vtkProp3D t)
    {
      // Accepts null so the result of PickActor can be passed straight in.
      if (t == null)
      {
        return null;
      }

      PolygonToolActor pa = null;
      var count = this.polygonList.Count();
      for (int i = 0; i < count; i++)
      {
        // Each polygon decides through IsPick whether the prop belongs to it; the first one that
        // claims it wins.
        if (this.polygonList.ElementAt(i).IsPick(t))
        {
          pa = this.polygonList.ElementAt(i);
          break;
        }
      }

      return pa;
    }

    /// <summary>
    /// 创建多边形
    /// </summary>
    private void CreatePolygon()
    {
      // Stores the current slice so ResetVisibleBySlice and GetToolsBySlice can filter the
      // polygon; newPolygon stays set until release.
      this.newPolygon = new PolygonToolActor();
      this.newPolygon.SetSliceNumber(this.imageActor.GetSliceNumber());
      this.polygonList.Add(this.newPolygon);
      this.newPolygon.SetRenderer(this.windowRenderer);
      this.newPolygon.InitActor();
    }

    /// <summary>
    /// 计算均值和方差
    /// </summary>
    /// <param name="actor">操作的actor</param>
    private void ComputeInfoText(PolygonToolActor actor)
    {
      // Rasterises the polygon into a stencil over a byte mask with the image's dimensions and
      // spacing and origin 0; with ReverseStencilOn and background 100, the voxels inside the
      // polygon become 100 in the stencil output, and only those are counted.
      var image = this.imageActor.GetOutput();
      var dims = image.GetDimensions();
      var spac = image.GetSpacing();
      using var maskData = DataHelper.CreateByteData(dims, spac, true);
      var bounds = actor.GetData().GetBounds();

      var extent = maskData.GetExtent();
      using vtkPolyDataToImageStencil polyDataToImageStencil = vtkPolyDataToImageStencil.New();
      polyDataToImageStencil.SetInputData(actor.GetData());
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

      var stencilarr = DataHelper.GetByteArray(imageStencil.GetOutput());
      var imagearr = DataHelper.GetShortArray(this.imageActor.GetOutput());
      // Both arrays are walked with the same index, so voxel i of the mask stands for voxel i of
      // the image.
      var voxelCount = stencilarr.Count();
      var count = 0;
      // sum and count are integers, so the mean is truncated: values summing to 1003 over 4 pixels
      // give a mean of 250.
      var sum = 0;
      for (int i = 0; i < voxelCount; i++)
      {
        if (stencilarr[i] == 100)
        {
          count = count + 1;
          sum = sum + imagearr[i];
        }
      }

      // For an empty region count becomes 1 so the divisions stay defined, giving mean 0, SD 0 and
      // a reported size of 1px.
      if (count == 0)
      {
        count = count + 1;
      }

      var mean = sum / (count);
      double sd = 0;
      for (int i = 0; i < voxelCount; i++)
      {
        if (stencilarr[i] == 100)
        {
          // Adds the squared deviation from the integer mean in double precision.
          sd = (imagearr[i] - mean) * (double)(imagearr[i] - mean) + sd;
        }
      }

      // spacing x·spacing y·count/100 gives cm² from mm². With 1×1 mm spacing and 400 px this
      // gives 4.0.
      double area = Math.Round(spac[0] * spac[1] * count / 100, 1);
      // Population standard deviation (divided by count), rounded to one decimal.
      sd = Math.Round(Math.Sqrt(sd / count), 1);
      var meanText = "Mean:" + mean.ToString() + ",SD:" + sd.ToString() + "\r\nArea:" + area.ToString()
        + "cm²(" + count.ToString() + "px)";
      actor.SetInforText(meanText);
      actor.UpdateText();
      actor.SetTextVisible(1);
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
      // Probes outward from the click up to 9 pixels, trying +y, +x, -y and -x at each distance,
      // and returns the first prop that is not the image actor, or null; a press just beside a
      // thin outline can still select it.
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
    /// 鼠标左键按住
    /// </summary>
    /// <param name="sender">调用WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      int x = this.windowInteractor.GetEventPosition()[0];
      int y = this.windowInteractor.GetEventPosition()[1];

      // 默认把颜色改回去
      if (this.pickedPolygon != null)
      {
        this.pickedPolygon.SetColor(this.defaultColor);
        this.pickedPolygon.SetPickState(0);
        this.pickedPolygon = null;
      }

      // The old selection has already been cleared, so a press that hits nothing leaves no polygon
      // selected.
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) == 0)
      {
        this.windowInteractor.Render();
        return;
      }

      // 拖拽
      var prop3D = this.propPicker.GetProp3D();
      if (prop3D != null)
      {
        // 先直接找，找不到扫描附近点
        this.pickedPolygon = this.FindActor(prop3D);
        if (this.pickedPolygon == null)
        {
          this.pickedPolygon = this.FindActor(this.PickActor(x, y));
        }

        if (this.pickedPolygon != null)
        {
          this.pickedPolygon.SetColor(this.selectedColor);
          this.windowInteractor.Render();
          return;
        }
      }

      // 新建
      this.CreatePolygon();
      // The first point of the new polygon is the picked x and y at z 0.
      this.newPolygon.InsertPoint(this.propPicker.GetPickPosition()[0], this.propPicker.GetPickPosition()[1], 0.0);
      this.windowInteractor.Render();
    }

    /// <summary>
    /// 鼠标左键释放
    /// </summary>
    /// <param name="sender">调用WindowInterface</param>
    /// <param name="e">事件</param>
    protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // Finishes a polygon being drawn; a polygon with no points is still closed but gets no label
      // or statistics.
      if (this.newPolygon != null)
      {
        // 鼠标左键释放时生成默认颜色
        this.newPolygon.SetColor(this.defaultColor);

        // 关闭多边形
        this.newPolygon.ClosePolygon();

        // 设置多边形的文本显示位置
        var pointCount = (int)this.newPolygon.GetPoints().GetNumberOfPoints();
        if (pointCount > 0)
        {
          double[] p = this.newPolygon.GetPoints().GetPoint(pointCount - 1);
          // The label is placed at the last point drawn, at actorHeight.
          this.newPolygon.SetTextPosition(p[0], p[1], this.actorHeight);

          // 计算并更新文本显示
          this.ComputeInfoText(this.newPolygon);
        }

        // Cleared so further moves no longer append points.
        this.newPolygon = null;
      }

      if (this.pickedPolygon != null)
      {
        // 鼠标左键释放时生成默认颜色
        this.pickedPolygon.SetPickState(0);
        this.pickedPolygon.SetPickable(1);
        this.pickedPolygon.SetColor(this.defaultColor);
      }

      this.pickedPolygon = null;

      this.windowInteractor.Render();
      ((vtkInteractorStyleImage)this.windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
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
      // A move that hits nothing only re-renders; the selection and any polygon being drawn stay
      // as they are.
      if (this.propPicker.Pick(x, y, 0.0, this.windowRenderer) == 0)
      {
        this.windowInteractor.Render();
        return;
      }

      var position = this.propPicker.GetPickPosition();

      // 拖拽
      if (this.pickedPolygon != null)
      {
        // 如果拿住整个多边形
        if (this.pickedPolygon.GetPickState() == 2)
        {
          // 记录上一次点的坐标
          var lastPos = this.windowInteractor.GetLastEventPosition();
          using vtkPropPicker lastPicker = vtkPropPicker.New();
          // The step is the world distance between the previous and current event positions, each
          // found by a pick: previous x 10.0 and current x 12.5 move the polygon by 2.5. If the
          // previous position hits nothing, the step is skipped and the polygon falls through to
          // be unhighlighted.
          if (lastPicker.Pick(lastPos[0], lastPos[1], 0.0, this.windowRenderer) != 0)
          {
            var lastWorldPos = lastPicker.GetPickPosition();
            this.pickedPolygon.MoveActor(
                position[0] - lastWorldPos[0],
                position[1] - lastWorldPos[1],
                this.actorHeight);
            // Statistics are recomputed after every step.
            this.ComputeInfoText(this.pickedPolygon);
            this.windowInteractor.Render();
            return;
          }
        }

        // 如果只拿住文本
        if (this.pickedPolygon.GetPickState() == 3)
        {
          this.pickedPolygon.SetTextPosition(position[0], position[1], this.actorHeight);
          this.windowInteractor.Render();
          return;
        }
        else
        {
          // In any other pick state the highlight is removed and the move continues as drawing or
          // hover below.
          this.pickedPolygon.SetColor(this.defaultColor);
        }
      }

      if (this.newPolygon != null)
      {
        this.newPolygon.SetColor(this.selectedColor);
        this.newPolygon.InsertPoint(position[0], position[1], 0.0);
        this.windowInteractor.Render();
        return;
      }

      // Hover: the polygon under the cursor becomes pickedPolygon with pick state 0 and is
      // highlighted; if the prop belongs to no polygon, pickedPolygon becomes null.
      if (this.propPicker.GetProp3D() != null)
      {
        this.pickedPolygon = this.FindActor(this.propPicker.GetProp3D());
        if (this.pickedPolygon != null)
        {
          this.pickedPolygon.SetColor(this.selectedColor);
          this.pickedPolygon.SetPickState(0);
        }
      }

      this.windowInteractor.Render();
    }
  }
}

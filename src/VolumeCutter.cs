/*
 * Lets the user cut a volume by drawing an outline on the 3D view. Once enabled, it observes mouse
 * events on the interactor style: while the left button is held, each move picks a world point and
 * draws the outline in 2D. On release the outline is closed, extruded toward and away from the
 * camera, and turned into a stencil on the image grid. The stencil then blanks either the inside
 * or the outside of the image data. Each cut is recorded in a VolumeRecorder, from which Back,
 * Redo and Reset take earlier images. SetRenderWindow and SetVolume must precede EnableOn, and
 * SetImageData the first cut.
 */
using Kitware.VTK;
using System;
using System.Collections.Generic;

namespace Melvevan.WS.Renderer
{
  public class VolumeCutter
  {
    /// <summary>
    /// Display-space points of the outline being drawn, used only for the on-screen polyline.
    /// </summary>
    private vtkPoints displayPoints;
    private vtkGPUVolumeRayCastMapper volumeMapper;
    private VolumeRecorder volumeRecorder;

    /// <summary>
    /// Set while a release is processed, so a second release arriving meanwhile returns at once.
    /// </summary>
    private bool isComputing = false;

    /// <summary>
    /// True between left press and left release; mouse moves record outline points only while it is
    /// set.
    /// </summary>
    private bool MouseDown = false;

    private vtkImageData imagedata;
    private vtkImageData origindata;
    private vtkVolume volume;
    private List<int> bonePixelList = null;
    private vtkInteractorStyleTrackballCamera style;
    /// <summary>
    /// Delegates are kept so EnableOff can unsubscribe the same instances; a non-null field means
    /// that handler is attached.
    /// </summary>
    vtkObject.vtkObjectEventHandler LeftHandler;
    vtkObject.vtkObjectEventHandler LeftReHandler;
    vtkObject.vtkObjectEventHandler MouseMove;
    vtkObject.vtkObjectEventHandler RightHandler;
    vtkObject.vtkObjectEventHandler RightReHandler;
    private vtkWorldPointPicker pointPicker;
    private vtkRenderer render;       //当前3D视图渲染器
    private vtkRenderWindow renWind;
    private vtkLineSource polygonSource;
    private vtkActor2D polygonActor;
    /// <summary>
    /// World positions picked for the outline, in the same order as displayPoints.
    /// </summary>
    private List<double[]> position = new List<double[]>();
    /// <summary>
    /// True blanks the inside of the outline and keeps the outside; false keeps only the inside.
    /// </summary>
    private bool isReverse = true;

    public VolumeCutter()
    {
      pointPicker = vtkWorldPointPicker.New();
      displayPoints = vtkPoints.New();
      polygonSource = vtkLineSource.New();
      polygonActor = vtkActor2D.New();
      vtkPolyDataMapper2D polygonMapper = vtkPolyDataMapper2D.New();
      polygonActor.SetMapper(polygonMapper);
      polygonMapper.SetInputConnection(polygonSource.GetOutputPort());
      // The overlay starts hidden and is shown once a stroke has at least two points.
      polygonActor.SetVisibility(0);
      volumeRecorder = new VolumeRecorder();
    }

    /// <summary>
    /// 设置渲染窗口
    /// </summary>
    /// <param name="renWin"></param>
    public void SetRenderWindow(vtkRenderWindow renWin)
    {
      renWind = renWin;
      // Picking and camera reads use the window's first renderer.
      render = renWind.GetRenderers().GetFirstRenderer();
    }

    /// <summary>
    /// 设置原始数据
    /// </summary>
    /// <param name="v"></param>
    public void SetVolume(vtkVolume v)
    {
      volume = v;
      volumeMapper = (vtkGPUVolumeRayCastMapper)volume.GetMapper();
      volumeRecorder.SetVolume(v);
      volumeRecorder.SetVolumeMapper(volumeMapper);
    }

    /// <summary>
    /// 设置裁切的体数据
    /// </summary>
    /// <param name="img"></param>
    public void SetImageData(vtkImageData img)
    {
      imagedata = img;
    }

    public void SetOriData(vtkImageData img)
    {
      origindata = img;
      volumeRecorder.SetImageData(img);
    }

    /// <summary>
    /// 激活
    /// </summary>
    public void EnableOn()
    {
      // Observers go on the current interactor style, which must be a trackball-camera style; each
      // handler is added only if its field is null, so repeated EnableOn calls do not subscribe
      // twice.
      style = (vtkInteractorStyleTrackballCamera)renWind.GetInteractor().GetInteractorStyle();

      if (LeftHandler == null)
      {
        LeftHandler = new vtkObject.vtkObjectEventHandler(iren_LeftButtonPressEvt);
        style.LeftButtonPressEvt += LeftHandler;
      }
      if (LeftReHandler == null)
      {
        LeftReHandler = new vtkObject.vtkObjectEventHandler(iren_LeftButtonUpEvt);
        style.LeftButtonReleaseEvt += LeftReHandler;
      }

      if (MouseMove == null)
      {
        MouseMove = new vtkObject.vtkObjectEventHandler(iren_MouseMoveEvt);
        style.MouseMoveEvt += MouseMove;
      }

      if (RightHandler == null)
      {
        RightHandler = new vtkObject.vtkObjectEventHandler(iren_RightButtonPressEvt);
        style.RightButtonPressEvt += RightHandler;
      }
      if (RightReHandler == null)
      {
        RightReHandler = new vtkObject.vtkObjectEventHandler(iren_RightButtonReleaseEvt);
        style.RightButtonReleaseEvt += RightReHandler;
      }

      polygonActor.SetVisibility(0);
      // HasViewProp returns 0 when absent, so the overlay is added only once.
      if (render.HasViewProp(polygonActor) == 0)
      {
        render.AddActor(polygonActor);
      }
    }

    /// <summary>
    /// 禁用
    /// </summary>
    public void EnableOff()
    {
      // Removal targets whatever style is set on the interactor now.
      style = (vtkInteractorStyleTrackballCamera)renWind.GetInteractor().GetInteractorStyle();
      if (LeftHandler != null)
      {
        style.LeftButtonPressEvt -= LeftHandler;
        LeftHandler = null;
      }
      if (LeftReHandler != null)
      {
        style.LeftButtonReleaseEvt -= LeftReHandler;
        LeftReHandler = null;
      }
      if (MouseMove != null)
      {
        style.MouseMoveEvt -= MouseMove;
        MouseMove = null;
      }
      if (RightReHandler != null)
      {
        style.RightButtonReleaseEvt -= RightReHandler;
        RightReHandler = null;
      }
      if (RightHandler != null)
      {
        style.RightButtonPressEvt -= RightHandler;
        RightHandler = null;
      }

      if (render.HasViewProp(polygonActor) != 0)
      {
        render.RemoveActor(polygonActor);
      }
    }

    /// <summary>
    /// 设置保留内外模式
    /// </summary>
    /// <param name="v"></param>
    public void SetCutMode(int v)
    {
      // Mode 0 removes the inside of the drawn outline; any other value keeps only the inside.
      if (v == 0)
      {
        isReverse = true;
      }
      else
      {
        isReverse = false;
      }
    }

    /// <summary>
    /// 重做
    /// </summary>
    public void Redo()
    {
      // A null result leaves the image untouched; otherwise the copy goes into the existing
      // imagedata object, so holders of that object see the restored voxels.
      vtkImageData img = volumeRecorder.Redo();
      if (img == null)
      {
        return;
      }
      imagedata.DeepCopy(img);
      volumeMapper.SetInputData(imagedata);
      renWind.Render();
    }

    /// <summary>
    /// 后退
    /// </summary>
    public unsafe void Back()
    {
      // Copies the recorder's image in, then writes -1024 into each voxel whose flat index is in
      // bonePixelList, reading the scalars as 16-bit signed values, so the scalar type must be
      // short and each index within the voxel count.
      vtkImageData img = volumeRecorder.Back();
      imagedata.DeepCopy(img);
      if (bonePixelList != null)
      {
        short* buffer = (short*)imagedata.GetScalarPointer().ToPointer();
        for (int i = 0; i < bonePixelList.Count; i++)
        {
          buffer[bonePixelList[i]] = -1024;
        }
      }
      // Marks the data changed after the direct buffer writes so the pipeline picks them up; no
      // render is triggered here.
      imagedata.Modified();
      volumeMapper.SetInputData(imagedata);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
      // Clears the history first, then Back loads whatever image the recorder returns after reset
      // and reapplies the bone mask.
      volumeRecorder.Reset();
      Back();
    }

    /// <summary>
    /// 撤销掉骨抠除
    /// </summary>
    public void ReCut()
    {
      vtkImageData img = volumeRecorder.ReCut();
      if (img == null)
      {
        return;
      }
      // The recorder has already set img on the mapper, so later cuts write into the shown data.
      imagedata = img;
    }

    /// <summary>
    /// 获取体数据
    /// </summary>
    /// <returns></returns>
    public vtkImageData GetImageData()
    {
      return imagedata;
    }

    /// <summary>
    /// 设置骨头像素点
    /// </summary>
    /// <param name="list"></param>
    public void SetBonePixelList(List<int> list)
    {
      bonePixelList = list;
    }

    /// <summary>
    /// 鼠标左键按下事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void iren_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // Only sets the flag; the style's own left-press handling is not invoked, so left drags draw
      // rather than rotate.
      MouseDown = true;
    }

    private void iren_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // With an observer on the style's event, the style no longer handles moves itself, so its
      // default camera handling is called here when not drawing.
      if (MouseDown == false)
      {
        style.OnMouseMove();
        return;
      }
      int[] evtPos = renWind.GetInteractor().GetEventPosition();
      // Picks at the event's display position on the first renderer, giving the world position
      // under the cursor.
      pointPicker.Pick(evtPos[0], evtPos[1], 0, render);
      double[] picPos = pointPicker.GetPickPosition();
      position.Add(picPos);

      displayPoints.InsertNextPoint(evtPos[0], evtPos[1], 0);
      if (displayPoints.GetNumberOfPoints() > 1)
      {
        polygonActor.SetVisibility(1);
        // A new line source is built on each move and connected to the overlay's mapper, drawing a
        // polyline through all display points so far.
        polygonSource = vtkLineSource.New();
        polygonSource.SetPoints(displayPoints);
        polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
      }

      renWind.Render();
    }

    /// <summary>
    /// 鼠标左键抬起时，抠除隔离点内（外）部分
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void iren_LeftButtonUpEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      MouseDown = false;
      if (isComputing)
      {
        return;
      }

      isComputing = true;
      vtkPoints worldPoints = vtkPoints.New();
      // A release with no recorded moves finishes the style's left-up handling and returns.
      if (position.Count < 1)
      {
        isComputing = false;
        style.OnLeftButtonUp();
        return;
      }
      // Runs one past the end to append the first point again and close the outline: 3 picked
      // points give 4 world points, and the polyline below uses ids 0 to 3.
      for (int i = 0; i <= position.Count; i++)
      {
        if (i == position.Count)
        {
          worldPoints.InsertNextPoint(position[0][0], position[0][1], position[0][2]);
        }
        else
        {
          worldPoints.InsertNextPoint(position[i][0], position[i][1], position[i][2]);
        }
      }

      if (displayPoints.GetNumberOfPoints() > 1)
      {
        // Closes the on-screen outline the same way before rendering it.
        displayPoints.InsertNextPoint(displayPoints.GetPoint(0)[0], displayPoints.GetPoint(0)[1], displayPoints.GetPoint(0)[2]);
        polygonSource = vtkLineSource.New();
        polygonSource.SetPoints(displayPoints);
        polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
      }
      renWind.Render();

      vtkPolyLine polyLine = vtkPolyLine.New();

      polyLine.GetPointIds().SetNumberOfIds(position.Count + 1);
      for (int i = 0; i < position.Count + 1; i++)
      {
        polyLine.GetPointIds().SetId(i, i);
      }
      vtkCellArray cells = vtkCellArray.New();
      cells.InsertNextCell(polyLine);

      vtkPolyData polygon = vtkPolyData.New();
      polygon.SetPoints(worldPoints);
      polygon.SetLines(cells);

      double[] focalPoint = render.GetActiveCamera().GetFocalPoint();
      double[] cameraPosition = render.GetActiveCamera().GetPosition();

      vtkLinearExtrusionFilter extrudeTowardCamera = vtkLinearExtrusionFilter.New();
      extrudeTowardCamera.SetInputData(polygon);
      extrudeTowardCamera.SetScaleFactor(1);
      extrudeTowardCamera.SetExtrusionTypeToNormalExtrusion();
      // The two extrusions use opposite vectors along the camera-to-focal-point line, each as long
      // as the camera's distance to the focal point with scale factor 1, so together they sweep
      // the outline through the volume on both sides.
      extrudeTowardCamera.SetVector(cameraPosition[0] - focalPoint[0], cameraPosition[1] - focalPoint[1], cameraPosition[2] - focalPoint[2]);
      extrudeTowardCamera.Update();

      vtkLinearExtrusionFilter extrudeAwayFromCamera = vtkLinearExtrusionFilter.New();
      extrudeAwayFromCamera.SetInputData(polygon);
      extrudeAwayFromCamera.SetScaleFactor(1);
      extrudeAwayFromCamera.SetExtrusionTypeToNormalExtrusion();
      extrudeAwayFromCamera.SetVector(focalPoint[0] - cameraPosition[0], focalPoint[1] - cameraPosition[1], focalPoint[2] - cameraPosition[2]);
      extrudeAwayFromCamera.Update();

      vtkAppendPolyData appendPolyData = vtkAppendPolyData.New();
      appendPolyData.AddInputData(extrudeTowardCamera.GetOutput());
      appendPolyData.AddInputData(extrudeAwayFromCamera.GetOutput());
      appendPolyData.Update();

      vtkPolyDataToImageStencil polyDataToImage = vtkPolyDataToImageStencil.New();
      polyDataToImage.SetTolerance(0);
      polyDataToImage.SetInputData(appendPolyData.GetOutput());
      // Origin, spacing and extent come from the image, so the stencil lines up with its voxels.
      polyDataToImage.SetOutputOrigin(imagedata.GetOrigin()[0], imagedata.GetOrigin()[1], imagedata.GetOrigin()[2]);
      polyDataToImage.SetOutputSpacing(imagedata.GetSpacing()[0], imagedata.GetSpacing()[1], imagedata.GetSpacing()[2]);
      polyDataToImage.SetOutputWholeExtent(imagedata.GetExtent()[0], imagedata.GetExtent()[1], imagedata.GetExtent()[2], imagedata.GetExtent()[3], imagedata.GetExtent()[4], imagedata.GetExtent()[5]);
      polyDataToImage.Update();

      // A copy of the swept surface goes to the recorder with 1 for a reverse cut and 0 otherwise,
      // inserted before the stencil runs.
      vtkPolyData oriPolyData = vtkPolyData.New();
      oriPolyData.DeepCopy(appendPolyData.GetOutput());

      vtkImageStencil stencil = vtkImageStencil.New();
      stencil.SetInputData(imagedata);
      stencil.SetStencilData(polyDataToImage.GetOutput());
      
      if(isReverse)
      {
        // With ReverseStencilOn, voxels inside the stencil get the background value; with it off,
        // voxels outside do.
        stencil.ReverseStencilOn();
        volumeRecorder.InsertStep(oriPolyData, 1);
      }
      else
      {
        volumeRecorder.InsertStep(oriPolyData, 0);
        stencil.ReverseStencilOff();
      }

      // The background is the image's minimum scalar, so cut voxels take the lowest value present.
      stencil.SetBackgroundValue(imagedata.GetScalarRange()[0]);
      stencil.Update();

      // Copying into the existing imagedata keeps the object already set on the mapper, so
      // volume.Update shows the cut.
      imagedata.DeepCopy(stencil.GetOutput());
      volume.Update();
      // Outline state is cleared for the next stroke; isComputing is released last.
      position.Clear();
      displayPoints.Reset();
      polygonActor.SetVisibility(0);
      renWind.Render();
      isComputing = false;
    }

    private void iren_RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // Right press is ignored mid-stroke; otherwise it runs the style's left-button action, so
      // right drags move the camera while left drags draw.
      if(MouseDown)
      {
        return;
      }
      style.OnLeftButtonDown();
    }

    private void iren_RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
    {
      // Ends the camera interaction begun on right press.
      style.OnLeftButtonUp();
    }
  }
}

/*
 * Renders one image volume in 3D on top of the base class's window, renderer and interactor.
 * SetRenderWindow must run first, then Init adds the orientation cube, the trackball camera style,
 * parallel projection and the mouse handlers. ShowVolume builds a GPU ray-cast volume and stores
 * it in volumeCollection. The mode, LUT and data-update methods then act on item 0 of that
 * collection. The shared VolumeTransferFunction holds the current mode, and each change copies its
 * color and opacity functions onto the volume property. The left-press and left-release handlers
 * work together to detect a double click and raise DoubleClickAction.
 */
using Kitware.VTK;
using Melvevan.WS.Service;
using System;

namespace Melvevan.WS.Renderer;

public class DisplayView3D : DisplayViewBase
{
    private vtkOrientationMarkerWidget oriMarker;
    private vtkInteractorStyleTrackballCamera styleCamera;
    /// <summary>
    /// Holds the volumes added by ShowVolume in insertion order, so the first one shown is item 0,
    /// the one every mode method edits; Clear removes them from the renderer and empties the
    /// collection.
    /// </summary>
    private vtkVolumeCollection volumeCollection;
    private vtkActorCollection actorCollection;
    private VolumeTransferFunction volumeTransfer;
    /// <summary>
    /// Last LUT passed to SetVolumeLUT and null until then; ShowVolume reapplies it only when it is
    /// non-null, and SetModeToComposite reapplies it when leaving MIP.
    /// </summary>
    private VrtLutVtk currentVrtLut;
    /// <summary>
    /// Bounds of the latest image from ShowVolume or UpdateVolumeData, in VTK order xmin, xmax,
    /// ymin, ymax, zmin, zmax.
    /// </summary>
    private double[] imageBounds;
    private int[] curPos;

    /// <summary>
    /// Click state shared by the two left-button handlers: the press handler sets isSingleClicked
    /// and clickTime and decides isDoubleClick, and the release handler consumes isDoubleClick.
    /// </summary>
    bool isSingleClicked;
    DateTime clickTime;
    bool isDoubleClick;

    public DisplayView3D()
        : base()
    {
        imageBounds = new double[6];
        styleCamera = vtkInteractorStyleTrackballCamera.New();
        volumeCollection = vtkVolumeCollection.New();
        actorCollection = vtkActorCollection.New();
        volumeTransfer = new VolumeTransferFunction();
    }

    /// <summary>
    /// Uses viewWindow, windowInteractor and windowRenderer, so SetRenderWindow must be called
    /// first; a repeat call reuses the marker widget but gives it a new cube actor.
    /// </summary>
    public void Init()
    {
        if (oriMarker == null)
            oriMarker = vtkOrientationMarkerWidget.New();
        vtkAnnotatedCubeActor actor = vtkAnnotatedCubeActor.New();
        actor.SetXPlusFaceText("L");
        actor.SetXMinusFaceText("R");
        actor.SetYMinusFaceText("P");
        actor.SetYPlusFaceText("A");
        actor.SetZMinusFaceText("H");
        actor.SetZPlusFaceText("F");
        actor.SetXFaceTextRotation(180);
        actor.SetZFaceTextRotation(90);
        actor.GetTextEdgesProperty().SetColor(1, 1, 0);
        actor.SetYFaceTextRotation(180);
        actor.GetTextEdgesProperty().SetLineWidth(2);
        actor.GetCubeProperty().SetColor(0, 1, 0);
        oriMarker.SetOrientationMarker(actor);
        oriMarker.SetInteractor(windowInteractor);
        oriMarker.EnabledOn();
        // A non-interactive marker stays fixed in its viewport corner, so the user cannot drag or
        // resize it.
        oriMarker.SetInteractive(0);

        windowInteractor.SetInteractorStyle(styleCamera);
        // With parallel projection, zooming changes the parallel scale instead of moving the
        // camera, so the volume keeps its proportions.
        windowRenderer.GetActiveCamera().SetParallelProjection(1);
        // Each handler is removed before it is added, so a second Init leaves it subscribed once.
        viewWindow.GetInteractor().LeftButtonPressEvt -= ViewWindow_LeftButtonPressEvt;
        viewWindow.GetInteractor().LeftButtonPressEvt += ViewWindow_LeftButtonPressEvt;
        windowInteractor.LeftButtonReleaseEvt -= ViewWindow_LeftButtonReleaseEvt;
        windowInteractor.LeftButtonReleaseEvt += ViewWindow_LeftButtonReleaseEvt;
        viewWindow.GetInteractor().RightButtonPressEvt -= ViewWindow_RightButtonPressEvt;
        viewWindow.GetInteractor().RightButtonPressEvt += ViewWindow_RightButtonPressEvt;
        viewWindow.GetInteractor().MouseWheelForwardEvt -= ViewWindow_MouseWheelForwardEvt;
        viewWindow.GetInteractor().MouseWheelForwardEvt += ViewWindow_MouseWheelForwardEvt;
        viewWindow.GetInteractor().MouseWheelBackwardEvt -= ViewWindow_MouseWheelBackwardEvt;
        viewWindow.GetInteractor().MouseWheelBackwardEvt += ViewWindow_MouseWheelBackwardEvt;
        viewWindow.GetInteractor().MiddleButtonPressEvt -= ViewWindow_MiddleButtonPressEvt;
        viewWindow.GetInteractor().MiddleButtonPressEvt += ViewWindow_MiddleButtonPressEvt;
    }

    public VolumeTransferFunction GetVolumeTransferFunction()
    {
        return volumeTransfer;
    }

    /// <summary>
    /// Requires that ShowVolume has already added a volume at index 0.
    /// </summary>
    public vtkVolumeProperty GetVolumeProperty()
    {
        vtkVolume v = (vtkVolume)volumeCollection.GetItemAsObject(0);
        return v.GetProperty();
    }

    public vtkVolume GetVolume(int n)
    {
        return (vtkVolume)volumeCollection.GetItemAsObject(n);
    }
    /// <summary>
    /// The cast requires the GPU ray-cast mapper that ShowVolume creates; the mode is set on the
    /// transfer function first so that the functions copied afterwards are the MIP ones.
    /// </summary>
    public void SetModeToMIP()
    {
        vtkVolume volume = (vtkVolume)volumeCollection.GetItemAsObject(0);
        ((vtkGPUVolumeRayCastMapper)volume.GetMapper()).SetBlendModeToMaximumIntensity();

        volumeTransfer.SetTransferMode(VrtLutVtk.Mip);
        volume.GetProperty().SetColor(volumeTransfer.GetColorFunction());
        volume.GetProperty().SetScalarOpacity(volumeTransfer.GetOpacityFunction());
        volume.SetVisibility(1);
    }

    /// <summary>
    /// Same steps as SetModeToMIP, but with the MipPT transfer mode.
    /// </summary>
    public void SetModeToMIPPT()
    {
        vtkVolume volume = (vtkVolume)volumeCollection.GetItemAsObject(0);
        ((vtkGPUVolumeRayCastMapper)volume.GetMapper()).SetBlendModeToMaximumIntensity();

        volumeTransfer.SetTransferMode(VrtLutVtk.MipPT);
        volume.GetProperty().SetColor(volumeTransfer.GetColorFunction());
        volume.GetProperty().SetScalarOpacity(volumeTransfer.GetOpacityFunction());
        volume.SetVisibility(1);
    }

    /// <summary>
    /// Restores composite blending and the stored LUT, undoing either MIP mode.
    /// </summary>
    public void SetModeToComposite()
    {
        vtkVolume volume = (vtkVolume)volumeCollection.GetItemAsObject(0);
        ((vtkGPUVolumeRayCastMapper)volume.GetMapper()).SetBlendModeToComposite();

        volumeTransfer.SetTransferMode(currentVrtLut);
        volume.GetProperty().SetColor(volumeTransfer.GetColorFunction());
        volume.GetProperty().SetScalarOpacity(volumeTransfer.GetOpacityFunction());
        volume.SetVisibility(1);
    }

    /// <summary>
    /// Each call adds a new volume without removing earlier ones, so call Clear first to replace
    /// the shown image; mode methods keep editing item 0.
    /// </summary>
    public void ShowVolume(vtkImageData img)
    {
        imageBounds = img.GetBounds();
        vtkVolume volume = vtkVolume.New();
        vtkGPUVolumeRayCastMapper mapper = vtkGPUVolumeRayCastMapper.New();
        vtkVolumeProperty volumeProperty = vtkVolumeProperty.New();

        mapper.SetInputData(img);
        mapper.SetBlendModeToComposite();
        mapper.UseJitteringOn();
        if (currentVrtLut != null)
            volumeTransfer.SetTransferMode(currentVrtLut);
        volumeProperty.SetColor(volumeTransfer.GetColorFunction());
        volumeProperty.SetScalarOpacity(volumeTransfer.GetOpacityFunction());
        volumeProperty.SetShade(1);
        volumeProperty.SetAmbient(volumeTransfer.GetAmbient());
        volumeProperty.SetDiffuse(volumeTransfer.GetDiffuse());
        volumeProperty.SetSpecular(volumeTransfer.GetSpecular());
        volumeProperty.SetSpecularPower(10.0);
        volumeProperty.SetInterpolationTypeToLinear();
        // Opacity values from the transfer function apply per this length of ray travel, so
        // changing it changes how dense the volume looks.
        volumeProperty.SetScalarOpacityUnitDistance(0.8919);
        volume.SetMapper(mapper);
        volume.SetProperty(volumeProperty);
        windowRenderer.AddActor(volume);
        windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
        volumeCollection.AddItem(volume);
        // SetCameraPos reads the bounds of the visible props, so it must run after the volume has
        // been added to the renderer.
        SetCameraPos(1);
    }

    /// <summary>
    /// The LUT is stored even when no volume exists yet, so the next ShowVolume picks it up; the
    /// null check covers an empty collection.
    /// </summary>
    public void SetVolumeLUT(VrtLutVtk lut)
    {
        currentVrtLut = lut;
        volumeTransfer.SetTransferMode(lut);

        vtkVolume volume = (vtkVolume)volumeCollection.GetItemAsObject(0);
        if (volume != null)
        {
            volume.GetProperty().SetColor(volumeTransfer.GetColorFunction());
            volume.GetProperty().SetScalarOpacity(volumeTransfer.GetOpacityFunction());
            volume.SetVisibility(1);
        }
        volumeTransfer.UpdateWindowLevel(0, 0);
    }

    /// <summary>
    /// Swaps only the mapper input of volume 0 and keeps its property and the camera; ShowVolume
    /// must have run first.
    /// </summary>
    public void UpdateVolumeData(vtkImageData d)
    {
        imageBounds = d.GetBounds();
        vtkVolume volume = (vtkVolume)volumeCollection.GetItemAsObject(0);
        vtkGPUVolumeRayCastMapper mapper = (vtkGPUVolumeRayCastMapper)volume.GetMapper();
        mapper.SetInputData(d);
        mapper.Update();
        volume.Modified();
    }

    public void AxisCubeOff()
    {
        oriMarker?.EnabledOff();
    }

    public void AxisCubeOn()
    {
        oriMarker?.EnabledOn();
    }

    /// <summary>
    /// Removes each volume from the renderer before emptying the collection; the transfer function
    /// and currentVrtLut survive, so the next ShowVolume reuses them.
    /// </summary>
    public void Clear()
    {
        int count = volumeCollection.GetNumberOfItems();
        for (int i = 0; i < count; i++)
        {
            vtkVolume v = (vtkVolume)volumeCollection.GetItemAsObject(i);
            windowRenderer.RemoveVolume(v);
        }
        volumeCollection.RemoveAllItems();
    }

    /// <summary>
    /// The middle-button and wheel handlers only report this window to the owner as focused.
    /// </summary>
    private void ViewWindow_MiddleButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        GetFocusRenderWindowAction?.Invoke(viewWindow);
    }

    private void ViewWindow_MouseWheelBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        GetFocusRenderWindowAction?.Invoke(viewWindow);
    }

    private void ViewWindow_MouseWheelForwardEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        GetFocusRenderWindowAction?.Invoke(viewWindow);
    }

    private void ViewWindow_RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        GetFocusRenderWindowAction?.Invoke(viewWindow);
        // The press is forwarded to the trackball style explicitly after the focus report.
        styleCamera.OnRightButtonDown();
    }

    /// <summary>
    /// Two presses less than 180 ms apart make a double click: a press at 0 ms sets
    /// isSingleClicked, and a press at 150 ms sets isDoubleClick and clears isSingleClicked. A
    /// press at 250 ms instead stays single but restarts the timer from its own time.
    /// </summary>
    void ViewWindow_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        GetFocusRenderWindowAction?.Invoke(viewWindow);

        isDoubleClick = false;
        if (isSingleClicked)
        {
            if ((DateTime.Now - clickTime).TotalMilliseconds < 180)
            {
                isDoubleClick = true;
                isSingleClicked = false;
            }
            else
            {
                isSingleClicked = true;
            }
        }
        else
        {
            isSingleClicked = true;
        }
        clickTime = DateTime.Now;
    }

    /// <summary>
    /// Fires DoubleClickAction once per detected double click and clears the flag, so later
    /// releases do nothing until another double click.
    /// </summary>
    void ViewWindow_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
    {
        if (isDoubleClick)
        {
            DoubleClickAction?.Invoke(viewWindow);
            isDoubleClick = false;
        }
    }

    private void ViewWindow_RightButtonContextMenuEvt(vtkObject sender, vtkObjectEventArgs e)
    {
    }
}

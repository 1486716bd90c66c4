/*
 * Attaches a tool's mouse handlers to the interactor's current style and detaches them again.
 * EnableOn stores each delegate in a field before subscribing, so the same delegate can later be
 * removed, and it skips any field that is already set; EnableOff removes each delegate and nulls
 * its field so EnableOn can attach again. SetInteractor must come first. The default handlers pass
 * each event on to the style's own On... method, and subclasses override them to add tool
 * behavior.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ToolBase
    {
        /// <summary>
        /// Set by SetInteractor; EnableOn and EnableOff throw while it is null.
        /// </summary>
        protected vtkRenderWindowInteractor windowInteractor;

        /// <summary>
        /// A null handler field means not subscribed; a non-null one is the exact delegate that was
        /// added to the style.
        /// </summary>
        protected vtkObject.vtkObjectEventHandler leftPressHandler;// 鼠标左键按下
        protected vtkObject.vtkObjectEventHandler leftReleaseHandler;// 鼠标左键松开
        protected vtkObject.vtkObjectEventHandler mouseMoveHandler; // 鼠标移动 
        protected vtkObject.vtkObjectEventHandler MouseForward;
        protected vtkObject.vtkObjectEventHandler MouseBackward;
        protected vtkObject.vtkObjectEventHandler RightHandler; // 鼠标右键按下
        protected vtkObject.vtkObjectEventHandler RightReHandler; // 鼠标右键松开

        protected vtkObject.vtkObjectEventHandler MiddleHandler; // 鼠标中键按下
        protected vtkObject.vtkObjectEventHandler MiddleReHandler; // 鼠标中键松开

        /// <summary>
        /// A second call adds nothing, because each field is checked for null first.
        /// </summary>
        public virtual  void EnableOn()
        {
            if (leftPressHandler == null)
            {
                leftPressHandler = LeftButtonPressEvt;
                windowInteractor.GetInteractorStyle().LeftButtonPressEvt += leftPressHandler;
            }
            if (leftReleaseHandler == null)
            {
                leftReleaseHandler = LeftButtonReleaseEvt;
                windowInteractor.GetInteractorStyle().LeftButtonReleaseEvt += leftReleaseHandler;
            }
            if (RightHandler == null)
            {
                RightHandler = RightButtonPressEvt;
                windowInteractor.GetInteractorStyle().RightButtonPressEvt += RightHandler;
            }
            if (RightReHandler == null)
            {
                RightReHandler = RightButtonReleaseEvt;
                windowInteractor.GetInteractorStyle().RightButtonReleaseEvt += RightReHandler;
            }
            if (mouseMoveHandler == null)
            {
                mouseMoveHandler = MouseMoveEvt;
                windowInteractor.GetInteractorStyle().MouseMoveEvt += mouseMoveHandler;
            }
            if (MiddleHandler == null) 
            {
                MiddleHandler = MiddleButtonPressEvt;
                windowInteractor.GetInteractorStyle().MiddleButtonPressEvt += MiddleHandler;
            }
            if (MiddleReHandler == null)
            {
                MiddleReHandler = MiddleButtonReleaseEvt;
                windowInteractor.GetInteractorStyle().MiddleButtonReleaseEvt += MiddleReHandler;
            }
        }
        /// <summary>
        /// Removes the handlers from whichever style is installed at the time of the call, so they
        /// are detached only while the same style is set as when EnableOn ran. The fields are
        /// nulled either way.
        /// </summary>
        public virtual void EnableOff()
        {
            if (leftPressHandler != null)
                windowInteractor.GetInteractorStyle().LeftButtonPressEvt -= leftPressHandler;

            leftPressHandler = null;

            if (leftReleaseHandler != null)
                windowInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= leftReleaseHandler;
            leftReleaseHandler = null;
           
            if (RightHandler != null)
                windowInteractor.GetInteractorStyle().RightButtonPressEvt -= RightHandler;
            RightHandler = null;

            if (RightReHandler != null)
                windowInteractor.GetInteractorStyle().RightButtonReleaseEvt -= RightReHandler;
            RightReHandler = null;

            if (mouseMoveHandler != null)
                windowInteractor.GetInteractorStyle().MouseMoveEvt -= mouseMoveHandler;
            mouseMoveHandler = null;

            if (MiddleHandler != null)
                windowInteractor.GetInteractorStyle().MiddleButtonPressEvt -= MiddleHandler;
            MiddleHandler = null;

            if (MiddleReHandler != null)
                windowInteractor.GetInteractorStyle().MiddleButtonReleaseEvt -= MiddleReHandler;
            MiddleReHandler = null;
        
        }
        public void SetInteractor(vtkRenderWindowInteractor itr)
        {
            windowInteractor = itr;
        }


        #region 事件处理

        /// <summary>
        /// An observer on a style event takes the place of the style's built-in handling, so
        /// forwarding to OnLeftButtonDown keeps the default behavior; an override that skips this
        /// base call drops it.
        /// </summary>
        protected virtual void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            windowInteractor.GetInteractorStyle().OnLeftButtonDown();
        }

        protected virtual void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            windowInteractor.GetInteractorStyle().OnLeftButtonUp();
        }
        protected virtual void RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            windowInteractor.GetInteractorStyle().OnRightButtonUp();
        }
        protected virtual void RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            windowInteractor.GetInteractorStyle().OnRightButtonDown();
        }
        protected virtual void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            windowInteractor.GetInteractorStyle().OnMouseMove();
        }
        /// <summary>
        /// Middle press and release do nothing by default, so while the tool is enabled the style's
        /// middle-button action does not run unless an override supplies it.
        /// </summary>
        protected virtual void MiddleButtonPressEvt(vtkObject sender, vtkObjectEventArgs e) { }
        protected virtual void MiddleButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e) { }
        #endregion
    }
}

// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the base
// object with the C# events that the library subscribes. Draws nothing.
using System;

namespace Kitware.mummy.Runtime
{
    /// <summary>Stand-in for the wrapper runtime's namespace, which some files import.</summary>
    internal static class RuntimeNamespace { }
}

namespace Kitware.VTK
{
    /// <summary>The event ids this stand-in raises; 99 is the id the library reads as a resize.</summary>
    public static class vtkEventIds
    {
        public const uint LeftButtonPress = 12;
        public const uint LeftButtonRelease = 13;
        public const uint MiddleButtonPress = 14;
        public const uint MiddleButtonRelease = 15;
        public const uint RightButtonPress = 16;
        public const uint RightButtonRelease = 17;
        public const uint MouseMove = 26;
        public const uint MouseWheelForward = 38;
        public const uint MouseWheelBackward = 39;
        public const uint WindowResize = 99;
    }

    public class vtkObjectEventArgs : EventArgs
    {
        public vtkObjectEventArgs(vtkObject caller, uint eventId)
        {
            Caller = caller;
            EventId = eventId;
        }

        public vtkObject Caller { get; }
        public uint EventId { get; }
    }

    public class vtkObject : IDisposable
    {
        public delegate void vtkObjectEventHandler(vtkObject sender, vtkObjectEventArgs e);

        public event vtkObjectEventHandler AnyEvt;
        public event vtkObjectEventHandler LeftButtonPressEvt;
        public event vtkObjectEventHandler LeftButtonReleaseEvt;
        public event vtkObjectEventHandler MiddleButtonPressEvt;
        public event vtkObjectEventHandler MiddleButtonReleaseEvt;
        public event vtkObjectEventHandler RightButtonPressEvt;
        public event vtkObjectEventHandler RightButtonReleaseEvt;
        public event vtkObjectEventHandler MouseMoveEvt;
        public event vtkObjectEventHandler MouseWheelForwardEvt;
        public event vtkObjectEventHandler MouseWheelBackwardEvt;

        /// <summary>Nothing reads a modified time, so none is kept.</summary>
        public virtual void Modified()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>Drops every subscriber of every event.</summary>
        public void RemoveAllObservers()
        {
            AnyEvt = null;
            LeftButtonPressEvt = null;
            LeftButtonReleaseEvt = null;
            MiddleButtonPressEvt = null;
            MiddleButtonReleaseEvt = null;
            RightButtonPressEvt = null;
            RightButtonReleaseEvt = null;
            MouseMoveEvt = null;
            MouseWheelForwardEvt = null;
            MouseWheelBackwardEvt = null;
        }

        /// <summary>True where the named event (by id) has a subscriber of its own.</summary>
        public bool HasObserver(uint eventId)
        {
            return Handler(eventId) != null;
        }

        /// <summary>Raises the event of that id, then AnyEvt with the same id.</summary>
        public void InvokeEvent(uint eventId)
        {
            vtkObjectEventArgs args = new vtkObjectEventArgs(this, eventId);
            Handler(eventId)?.Invoke(this, args);
            AnyEvt?.Invoke(this, args);
        }

        private vtkObjectEventHandler Handler(uint eventId)
        {
            switch (eventId)
            {
                case vtkEventIds.LeftButtonPress: return LeftButtonPressEvt;
                case vtkEventIds.LeftButtonRelease: return LeftButtonReleaseEvt;
                case vtkEventIds.MiddleButtonPress: return MiddleButtonPressEvt;
                case vtkEventIds.MiddleButtonRelease: return MiddleButtonReleaseEvt;
                case vtkEventIds.RightButtonPress: return RightButtonPressEvt;
                case vtkEventIds.RightButtonRelease: return RightButtonReleaseEvt;
                case vtkEventIds.MouseMove: return MouseMoveEvt;
                case vtkEventIds.MouseWheelForward: return MouseWheelForwardEvt;
                case vtkEventIds.MouseWheelBackward: return MouseWheelBackwardEvt;
                default: return null;
            }
        }
    }
}

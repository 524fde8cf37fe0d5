/*
 * The managed wrapper of one native window. Its five public events hand their subscribers to
 * GameWindowEventsManager, which keeps them by the wrapped pointer; the queries below are what the
 * manager asks each frame, and each one is answered by the native window side for this Ptr.
 */
using System;

namespace UnityEngine.Windowing
{
    public class GameWindow
    {
        /// <summary>
        /// The native window this wrapper stands for; IntPtr.Zero once the window is gone.
        /// </summary>
        internal IntPtr Ptr { get; private set; }

        internal GameWindow(IntPtr ptr)
        {
            Ptr = ptr;
        }

        /// <summary>
        /// Called by GameWindowEventsManager.ClearAllCallbacks once the native window is gone.
        /// </summary>
        internal void Invalidate()
        {
            Ptr = IntPtr.Zero;
        }

        /// <summary>
        /// Raised in the frame the window was moved, with its position and display in that frame.
        /// </summary>
        public event Action<GameWindow, PositionChangedEventArgs> onPositionChanged
        {
            add => GameWindowEventsManager.AddPositionChangedCallback(this, value);
            remove => GameWindowEventsManager.RemovePositionChangedCallback(this, value);
        }

        /// <summary>
        /// Raised in the frame the window was resized or its fullscreen mode changed.
        /// </summary>
        public event Action<GameWindow, ResolutionChangedEventArgs> onResolutionChanged
        {
            add => GameWindowEventsManager.AddResolutionChangedCallback(this, value);
            remove => GameWindowEventsManager.RemoveResolutionChangedCallback(this, value);
        }

        /// <summary>
        /// Raised when the window gains focus and when it loses it, gain first.
        /// </summary>
        public event Action<GameWindow, FocusChangedEventArgs> onFocusChanged
        {
            add => GameWindowEventsManager.AddFocusChangedCallback(this, value);
            remove => GameWindowEventsManager.RemoveFocusChangedCallback(this, value);
        }

        /// <summary>
        /// Raised when the window is shown and when it is hidden, shown first.
        /// </summary>
        public event Action<GameWindow, VisibilityChangedEventArgs> onVisibilityChanged
        {
            add => GameWindowEventsManager.AddVisibilityChangedCallback(this, value);
            remove => GameWindowEventsManager.RemoveVisibilityChangedCallback(this, value);
        }

        /// <summary>
        /// Raised in the frame the native window is destroyed.
        /// </summary>
        public event Action<GameWindow> onDestruction
        {
            add => GameWindowEventsManager.AddDestructionCallback(this, value);
            remove => GameWindowEventsManager.RemoveDestructionCallback(this, value);
        }

        internal bool PositionChangedThisFrame() => NativeWindowHost.Find(Ptr).moved;

        internal Vector2Int GetPosition() => NativeWindowHost.Find(Ptr).position;

        internal DisplayInfo GetDisplayInfo() => NativeWindowHost.Find(Ptr).displayInfo;

        internal bool ResolutionChangedThisFrame() => NativeWindowHost.Find(Ptr).resized;

        internal Resolution GetResolution() => NativeWindowHost.Find(Ptr).resolution;

        internal FullScreenMode GetFullScreenMode() => NativeWindowHost.Find(Ptr).fullScreenMode;

        internal bool FocusedThisFrame() => NativeWindowHost.Find(Ptr).focused;

        internal bool UnfocusedThisFrame() => NativeWindowHost.Find(Ptr).unfocused;

        internal bool ShownThisFrame() => NativeWindowHost.Find(Ptr).shown;

        internal bool HiddenThisFrame() => NativeWindowHost.Find(Ptr).hidden;

        internal bool DestroyedThisFrame() => NativeWindowHost.Find(Ptr).destroyed;
    }
}

/*
 * Stand-in for the engine's native window side, which is not rebuilt. It keeps, per native
 * pointer, what the host last set for a window and what happened to it this frame, answers
 * GameWindow's queries from that, and once a frame calls GameWindowEventsManager as the engine
 * does: InvokeAllCallbacks, then ClearAllCallbacks for each window destroyed in that frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Windowing
{
    public static class NativeWindowHost
    {
        /// <summary>
        /// One native window: its state and this frame's flags.
        /// </summary>
        internal sealed class NativeWindow
        {
            public Vector2Int position;
            public DisplayInfo displayInfo;
            public Resolution resolution;
            public FullScreenMode fullScreenMode;
            public bool moved, resized, focused, unfocused, shown, hidden, destroyed;
        }

        static readonly Dictionary<IntPtr, NativeWindow> s_Windows = new();

        /// <summary>
        /// What a pointer that is no longer, or never was, a window answers: nothing happened.
        /// Host calls never reach it, since they index s_Windows directly.
        /// </summary>
        static readonly NativeWindow s_NoWindow = new();

        static long s_LastPtr;

        /// <summary>
        /// InvokeAllCallbacks is private and only meant for native code, so it is reached the way
        /// native code would, by name.
        /// </summary>
        static readonly Action s_InvokeAllCallbacks = typeof(GameWindowEventsManager)
            .GetMethod("InvokeAllCallbacks", BindingFlags.NonPublic | BindingFlags.Static)
            .CreateDelegate<Action>();

        internal static NativeWindow Find(IntPtr ptr) => s_Windows.GetValueOrDefault(ptr, s_NoWindow);

        public static GameWindow CreateWindow()
        {
            var ptr = new IntPtr(++s_LastPtr);
            s_Windows.Add(ptr, new NativeWindow());
            return new GameWindow(ptr);
        }

        public static void Move(GameWindow window, Vector2Int position, DisplayInfo displayInfo)
        {
            var native = s_Windows[window.Ptr];
            native.position = position;
            native.displayInfo = displayInfo;
            native.moved = true;
        }

        public static void Resize(GameWindow window, Resolution resolution, FullScreenMode fullScreenMode)
        {
            var native = s_Windows[window.Ptr];
            native.resolution = resolution;
            native.fullScreenMode = fullScreenMode;
            native.resized = true;
        }

        public static void Focus(GameWindow window) => s_Windows[window.Ptr].focused = true;

        public static void Unfocus(GameWindow window) => s_Windows[window.Ptr].unfocused = true;

        public static void Show(GameWindow window) => s_Windows[window.Ptr].shown = true;

        public static void Hide(GameWindow window) => s_Windows[window.Ptr].hidden = true;

        public static void Destroy(GameWindow window) => s_Windows[window.Ptr].destroyed = true;

        /// <summary>
        /// The engine's once-a-frame work: raise this frame's events, tear down the windows
        /// destroyed in it, then start the next frame with no flags set.
        /// </summary>
        public static void Frame()
        {
            s_InvokeAllCallbacks();

            // Removing the entry being enumerated is allowed for Dictionary.
            foreach (var (ptr, native) in s_Windows)
            {
                if (native.destroyed)
                {
                    GameWindowEventsManager.ClearAllCallbacks(ptr);
                    s_Windows.Remove(ptr);
                }
                else
                {
                    native.moved = native.resized = native.focused = native.unfocused = native.shown = native.hidden = false;
                }
            }
        }
    }
}

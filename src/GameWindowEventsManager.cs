/*
 * Keeps one lazily created list per event kind, each entry pairing a window with one combined
 * delegate of all its subscribers for that event. The Add and Remove methods find entries by the
 * window's native pointer rather than by object reference, so two GameWindow wrappers around the
 * same pointer share one entry. InvokeAllCallbacks, called from native code, walks each list in a
 * fixed order: position, resolution, focus, visibility, destruction. It fires only the events the
 * window reports for this frame. ClearAllCallbacks, also native-facing, purges every entry for a
 * pointer across all five lists and then invalidates the removed wrappers.
 */
using System;
using System.Collections.Generic;
using Unity.Scripting.LifecycleManagement;
using UnityEngine.Scripting;

namespace UnityEngine.Windowing
{
    internal static class GameWindowEventsManager
    {
        /// <summary>
        /// Lazy lets InvokeAllCallbacks and ClearCallbacks skip lists that no one has subscribed
        /// to, by testing IsValueCreated instead of allocating them; the same holds for the four
        /// lists below.
        /// </summary>
        [AutoStaticsCleanupOnCodeReload]
        private static Lazy<List<(GameWindow, Action<GameWindow, PositionChangedEventArgs>)>>
            _onPositionChanged = new(() => new List<(GameWindow, Action<GameWindow, PositionChangedEventArgs>)>());

        [AutoStaticsCleanupOnCodeReload]
        private static Lazy<List<(GameWindow, Action<GameWindow, ResolutionChangedEventArgs>)>>
            _onResolutionChanged = new(() => new List<(GameWindow, Action<GameWindow, ResolutionChangedEventArgs>)>());

        [AutoStaticsCleanupOnCodeReload]
        private static Lazy<List<(GameWindow, Action<GameWindow, FocusChangedEventArgs>)>>
            _onFocusChanged = new(() => new List<(GameWindow, Action<GameWindow, FocusChangedEventArgs>)>());

        [AutoStaticsCleanupOnCodeReload]
        private static Lazy<List<(GameWindow, Action<GameWindow, VisibilityChangedEventArgs>)>>
            _onVisibilityChanged = new(() => new List<(GameWindow, Action<GameWindow, VisibilityChangedEventArgs>)>());

        [AutoStaticsCleanupOnCodeReload]
        private static Lazy<List<(GameWindow, Action<GameWindow>)>>
            _onDestruction = new(() => new List<(GameWindow, Action<GameWindow>)>());

        /// <summary>
        /// Because entries are matched by Ptr and merged with delegate +, each list holds at most
        /// one entry per pointer; the stored wrapper is also replaced by the one passed in. For
        /// example, adding A for w1 and then B for w2 with the same Ptr leaves one entry (w2, A+B).
        /// Adding the same callback twice makes it run twice per event.
        /// </summary>
        internal static void AddPositionChangedCallback(GameWindow window, Action<GameWindow, PositionChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onPositionChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index >= 0)
                window2CallbackList[index] = (window, window2CallbackList[index].Item2 + callback);
            else
                window2CallbackList.Add((window, callback));
        }

        /// <summary>
        /// Delegate subtraction removes the last occurrence of callback; when nothing is left the
        /// result is null and the entry is dropped, so lists never keep empty entries. The return
        /// value only says whether the window had an entry: removing C from (w, A) still returns
        /// true and leaves A in place, while removing A from (w, A+B) leaves (w, B).
        /// </summary>
        internal static bool RemovePositionChangedCallback(GameWindow window, Action<GameWindow, PositionChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onPositionChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index < 0)
                return false;

            var newCallback = window2CallbackList[index].Item2 - callback;
            if (newCallback == null)
                window2CallbackList.RemoveAt(index);
            else
                window2CallbackList[index] = (window, newCallback);

            return true;
        }

        /// <summary>
        /// Same merge-by-pointer scheme as AddPositionChangedCallback, applied to the resolution
        /// list.
        /// </summary>
        internal static void AddResolutionChangedCallback(GameWindow window, Action<GameWindow, ResolutionChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onResolutionChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index >= 0)
                window2CallbackList[index] = (window, window2CallbackList[index].Item2 + callback);
            else
                window2CallbackList.Add((window, callback));
        }

        /// <summary>
        /// Same rules as RemovePositionChangedCallback: true if the pointer had an entry, and the
        /// entry is dropped once its delegate becomes null.
        /// </summary>
        internal static bool RemoveResolutionChangedCallback(GameWindow window, Action<GameWindow, ResolutionChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onResolutionChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index < 0)
                return false;

            var newCallback = window2CallbackList[index].Item2 - callback;
            if (newCallback == null)
                window2CallbackList.RemoveAt(index);
            else
                window2CallbackList[index] = (window, newCallback);

            return true;
        }

        /// <summary>
        /// Same merge-by-pointer scheme as the position and resolution adders, for focus
        /// subscribers.
        /// </summary>
        internal static void AddFocusChangedCallback(GameWindow window, Action<GameWindow, FocusChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onFocusChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index >= 0)
                window2CallbackList[index] = (window, window2CallbackList[index].Item2 + callback);
            else
                window2CallbackList.Add((window, callback));
        }

        /// <summary>
        /// Mirrors the other removers; a focus entry whose last subscriber is removed disappears
        /// from the list.
        /// </summary>
        internal static bool RemoveFocusChangedCallback(GameWindow window, Action<GameWindow, FocusChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onFocusChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index < 0)
                return false;

            var newCallback = window2CallbackList[index].Item2 - callback;
            if (newCallback == null)
                window2CallbackList.RemoveAt(index);
            else
                window2CallbackList[index] = (window, newCallback);

            return true;
        }

        /// <summary>
        /// Same merge-by-pointer scheme, for visibility subscribers.
        /// </summary>
        internal static void AddVisibilityChangedCallback(GameWindow window, Action<GameWindow, VisibilityChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onVisibilityChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index >= 0)
                window2CallbackList[index] = (window, window2CallbackList[index].Item2 + callback);
            else
                window2CallbackList.Add((window, callback));
        }

        /// <summary>
        /// Mirrors the other removers for the visibility list.
        /// </summary>
        internal static bool RemoveVisibilityChangedCallback(GameWindow window, Action<GameWindow, VisibilityChangedEventArgs> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onVisibilityChanged.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index < 0)
                return false;

            var newCallback = window2CallbackList[index].Item2 - callback;
            if (newCallback == null)
                window2CallbackList.RemoveAt(index);
            else
                window2CallbackList[index] = (window, newCallback);

            return true;
        }

        /// <summary>
        /// Destruction subscribers take only the window, but entries merge by pointer exactly like
        /// the other lists.
        /// </summary>
        internal static void AddDestructionCallback(GameWindow window, Action<GameWindow> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onDestruction.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index >= 0)
                window2CallbackList[index] = (window, window2CallbackList[index].Item2 + callback);
            else
                window2CallbackList.Add((window, callback));
        }

        /// <summary>
        /// Same removal rules as the other lists; returns false only when the pointer has no
        /// destruction entry.
        /// </summary>
        internal static bool RemoveDestructionCallback(GameWindow window, Action<GameWindow> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            var window2CallbackList = _onDestruction.Value;
            var index = window2CallbackList.FindIndex(e => e.Item1.Ptr == window.Ptr);
            if (index < 0)
                return false;

            var newCallback = window2CallbackList[index].Item2 - callback;
            if (newCallback == null)
                window2CallbackList.RemoveAt(index);
            else
                window2CallbackList[index] = (window, newCallback);

            return true;
        }

        /// <summary>
        /// Matches on the raw pointer, so every wrapper stored for it is removed, and each removed
        /// wrapper is appended to windowsToInvalidate. A list that was never created is left
        /// uncreated.
        /// </summary>
        static void ClearCallbacks<TCallback>(Lazy<List<(GameWindow, TCallback)>> callbacks, IntPtr window, List<GameWindow> windowsToInvalidate)
        {
            if (callbacks.IsValueCreated == false)
                return;

            callbacks.Value.RemoveAll(e =>
            {
                if (e.Item1.Ptr != window)
                    return false;

                windowsToInvalidate.Add(e.Item1);
                return true;
            });
        }

        [RequiredMember, UsedByNativeCode]
        internal static void ClearAllCallbacks(IntPtr window)
        {
            // A window subscribed to several events is collected once per list, so a wrapper in
            // both the position and focus lists is invalidated twice. Invalidation runs only after
            // all five lists have been purged.
            var windowsToInvalidate = new List<GameWindow>();
            ClearCallbacks(_onPositionChanged, window, windowsToInvalidate);
            ClearCallbacks(_onResolutionChanged, window, windowsToInvalidate);
            ClearCallbacks(_onFocusChanged, window, windowsToInvalidate);
            ClearCallbacks(_onVisibilityChanged, window, windowsToInvalidate);
            ClearCallbacks(_onDestruction, window, windowsToInvalidate);
            foreach (var windowToInvalidate in windowsToInvalidate)
                windowToInvalidate.Invalidate();
        }

        /// <summary>
        /// Iterates the lists with foreach, so a callback must not add or remove entries in the
        /// list currently being walked; List's enumerator throws InvalidOperationException if the
        /// list changes during iteration. Windows with no event this frame are skipped without
        /// building any arguments.
        /// </summary>
        [RequiredMember, UsedByNativeCode]
        static void InvokeAllCallbacks()
        {
            if (_onPositionChanged.IsValueCreated)
            {
                foreach (var (window, positionChangedCallback) in _onPositionChanged.Value)
                {
                    if (window.PositionChangedThisFrame() == false)
                        continue;

                    // Position and display info are read from the window at invoke time, not
                    // cached from when the move happened.
                    var args = new PositionChangedEventArgs
                    {
                        position = window.GetPosition(),
                        displayInfo = window.GetDisplayInfo(),
                    };
                    // Add rejects null and Remove drops entries whose delegate becomes null, so
                    // entries built by those methods always hold a delegate here.
                    positionChangedCallback?.Invoke(window, args);
                }
            }

            if (_onResolutionChanged.IsValueCreated)
            {
                foreach (var (window, resolutionCallback) in _onResolutionChanged.Value)
                {
                    if (window.ResolutionChangedThisFrame() == false)
                        continue;

                    // GetResolution is called once; width, height and refresh rate all come from
                    // that one value, while the fullscreen mode comes from a separate query.
                    var resolution = window.GetResolution();
                    var args = new ResolutionChangedEventArgs
                    {
                        width = resolution.width,
                        height = resolution.height,
                        fullScreenMode = window.GetFullScreenMode(),
                        refreshRate = resolution.refreshRateRatio,
                    };
                    resolutionCallback?.Invoke(window, args);
                }
            }

            if (_onFocusChanged.IsValueCreated)
            {
                foreach (var (window, focusCallback) in _onFocusChanged.Value)
                {
                    // Gain and loss are tested independently, so a window that was focused and
                    // unfocused in the same frame gets two calls, focused true first and then
                    // false.
                    if (window.FocusedThisFrame())
                    {
                        var focusArgs = new FocusChangedEventArgs { focused = true };
                        focusCallback?.Invoke(window, focusArgs);
                    }

                    // Runs even if the focused branch above already fired for this window.
                    if (window.UnfocusedThisFrame())
                    {
                        var focusArgs = new FocusChangedEventArgs { focused = false };
                        focusCallback?.Invoke(window, focusArgs);
                    }
                }
            }

            if (_onVisibilityChanged.IsValueCreated)
            {
                foreach (var (window, visibilityCallback) in _onVisibilityChanged.Value)
                {
                    // As with focus, a window shown and hidden within one frame receives two
                    // calls, visible true before visible false.
                    if (window.ShownThisFrame())
                    {
                        var visibilityArgs = new VisibilityChangedEventArgs { visible = true };
                        visibilityCallback?.Invoke(window, visibilityArgs);
                    }

                    if (window.HiddenThisFrame())
                    {
                        var visibilityArgs = new VisibilityChangedEventArgs { visible = false };
                        visibilityCallback?.Invoke(window, visibilityArgs);
                    }
                }
            }

            if (_onDestruction.IsValueCreated)
            {
                foreach (var (window, destructionCallback) in _onDestruction.Value)
                {
                    // Firing the destruction event does not remove the window's entries; they stay
                    // until ClearAllCallbacks is called for its pointer.
                    if (window.DestroyedThisFrame() == false)
                        continue;

                    destructionCallback?.Invoke(window);
                }
            }
        }
    }
}

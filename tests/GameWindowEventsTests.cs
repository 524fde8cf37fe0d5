using System;
using System.Collections.Generic;
using Xunit;

namespace UnityEngine.Windowing.Tests
{
    /// <summary>
    /// One class, so the tests share the engine's static state one at a time.
    /// </summary>
    public class GameWindowEventsTests
    {
        [Fact]
        public void MovedWindowGetsPositionAndDisplayOfThatFrame()
        {
            var window = NativeWindowHost.CreateWindow();
            var calls = new List<(GameWindow, PositionChangedEventArgs)>();
            window.onPositionChanged += (w, args) => calls.Add((w, args));

            // Both moves land in one frame. The second overwrites position and display in the
            // native record, and moved is a single flag, so one call is expected carrying (30, 40)
            // and the second display with width 800.
            NativeWindowHost.Move(window, new Vector2Int(10, 20), new DisplayInfo { name = "first" });
            NativeWindowHost.Move(window, new Vector2Int(30, 40), new DisplayInfo { name = "second", width = 800 });
            NativeWindowHost.Frame();

            var (sender, received) = Assert.Single(calls);
            Assert.Same(window, sender);
            Assert.Equal((30, 40), (received.position.x, received.position.y));
            Assert.Equal(("second", 800), (received.displayInfo.name, received.displayInfo.width));
        }

        [Fact]
        public void ResizedWindowGetsResolutionAndFullScreenMode()
        {
            var window = NativeWindowHost.CreateWindow();
            var calls = new List<ResolutionChangedEventArgs>();
            window.onResolutionChanged += (w, args) => calls.Add(args);
            // 60000/1001 is about 59.94 Hz; Assert.Equal compares the whole struct, numerator and
            // denominator.
            var rate = new RefreshRate { numerator = 60000, denominator = 1001 };

            NativeWindowHost.Resize(window, new Resolution { width = 1280, height = 720, refreshRateRatio = rate }, FullScreenMode.MaximizedWindow);
            NativeWindowHost.Frame();

            var args = Assert.Single(calls);
            Assert.Equal((1280, 720), (args.width, args.height));
            Assert.Equal(rate, args.refreshRate);
            Assert.Equal(FullScreenMode.MaximizedWindow, args.fullScreenMode);
        }

        [Fact]
        public void FocusGainedAndLostInOneFrameGivesTwoCallsTrueFirst()
        {
            var window = NativeWindowHost.CreateWindow();
            var calls = new List<bool>();
            window.onFocusChanged += (w, args) => calls.Add(args.focused);

            // The flags keep no order, so unfocus before focus still yields true then false. The
            // next frame has only unfocused set, which adds one false.
            NativeWindowHost.Unfocus(window);
            NativeWindowHost.Focus(window);
            NativeWindowHost.Frame();
            NativeWindowHost.Unfocus(window);
            NativeWindowHost.Frame();

            Assert.Equal(new[] { true, false, false }, calls);
        }

        [Fact]
        public void ShownAndHiddenInOneFrameGivesTwoCallsTrueFirst()
        {
            var window = NativeWindowHost.CreateWindow();
            var calls = new List<bool>();
            window.onVisibilityChanged += (w, args) => calls.Add(args.visible);

            // As with focus, hidden before shown in one frame still gives true then false, and the
            // next frame adds one false.
            NativeWindowHost.Hide(window);
            NativeWindowHost.Show(window);
            NativeWindowHost.Frame();
            NativeWindowHost.Hide(window);
            NativeWindowHost.Frame();

            Assert.Equal(new[] { true, false, false }, calls);
        }

        [Fact]
        public void DestroyedWindowGetsDestruction()
        {
            var window = NativeWindowHost.CreateWindow();
            GameWindow destroyed = null;
            window.onDestruction += w => destroyed = w;

            // Frame raises this frame's events before ClearAllCallbacks, so the destruction
            // handler still runs and gets the original wrapper.
            NativeWindowHost.Destroy(window);
            NativeWindowHost.Frame();

            Assert.Same(window, destroyed);
        }

        [Fact]
        public void SubscribersMergeByPointerAndLeaveIndividually()
        {
            var window = NativeWindowHost.CreateWindow();
            // A second wrapper over the same pointer: subscribers are kept by pointer, so b runs
            // whenever window's flags are set. The quiet window is never focused, so q never runs.
            var otherWrapper = new GameWindow(window.Ptr);
            var quiet = NativeWindowHost.CreateWindow();
            var calls = new List<string>();
            Action<GameWindow, FocusChangedEventArgs> a = (w, args) => calls.Add("a");
            Action<GameWindow, FocusChangedEventArgs> b = (w, args) => calls.Add("b");
            Action<GameWindow, FocusChangedEventArgs> q = (w, args) => calls.Add("quiet");
            window.onFocusChanged += a;
            otherWrapper.onFocusChanged += b;
            quiet.onFocusChanged += q;

            NativeWindowHost.Focus(window);
            NativeWindowHost.Frame();
            // Removing a through window leaves b, added through the other wrapper, so the second
            // frame records only b.
            window.onFocusChanged -= a;
            NativeWindowHost.Focus(window);
            NativeWindowHost.Frame();

            Assert.Equal(new[] { "a", "b", "b" }, calls);
            Assert.Throws<ArgumentNullException>(() => window.onFocusChanged += null);
        }

        [Fact]
        public void TeardownClearsEveryListAndInvalidatesWrappers()
        {
            var window = NativeWindowHost.CreateWindow();
            var otherWrapper = new GameWindow(window.Ptr);
            // Saved before the frame, since teardown sets window.Ptr to IntPtr.Zero.
            var ptr = window.Ptr;
            var calls = 0;
            window.onPositionChanged += (w, args) => calls++;
            window.onResolutionChanged += (w, args) => calls++;
            otherWrapper.onFocusChanged += (w, args) => calls++;
            window.onVisibilityChanged += (w, args) => calls++;
            window.onDestruction += w => calls++;

            // Only the destroyed flag is set, so of the five handlers just onDestruction runs,
            // giving calls of 1.
            NativeWindowHost.Destroy(window);
            NativeWindowHost.Frame();

            Assert.Equal(1, calls);
            Assert.Equal(IntPtr.Zero, window.Ptr);
            Assert.Equal(IntPtr.Zero, otherWrapper.Ptr);
            // A new wrapper over the old pointer probes the manager. Every remove is expected to
            // return false, showing that no list is left for that pointer.
            var probe = new GameWindow(ptr);
            Assert.False(GameWindowEventsManager.RemovePositionChangedCallback(probe, (w, args) => { }));
            Assert.False(GameWindowEventsManager.RemoveResolutionChangedCallback(probe, (w, args) => { }));
            Assert.False(GameWindowEventsManager.RemoveFocusChangedCallback(probe, (w, args) => { }));
            Assert.False(GameWindowEventsManager.RemoveVisibilityChangedCallback(probe, (w, args) => { }));
            Assert.False(GameWindowEventsManager.RemoveDestructionCallback(probe, w => { }));
        }

        [Fact]
        public void ManagerRulesForRepeatedAndMissingCallbacks()
        {
            var window = NativeWindowHost.CreateWindow();
            var calls = new List<string>();
            Action<GameWindow> a = w => calls.Add("a");
            window.onDestruction += a;
            // The same delegate added twice is kept twice, so destruction records a twice.
            window.onDestruction += a;

            // Remove is expected to answer true for a window that has a list, even for a delegate
            // never added. It is expected to answer false for a new window that never had one.
            Assert.True(GameWindowEventsManager.RemoveDestructionCallback(window, w => calls.Add("never added")));
            Assert.False(GameWindowEventsManager.RemoveDestructionCallback(NativeWindowHost.CreateWindow(), a));
            NativeWindowHost.Destroy(window);
            NativeWindowHost.Frame();

            Assert.Equal(new[] { "a", "a" }, calls);
        }
    }
}

/*
 * Plays the host's part: creates two windows through the native window stand-in, subscribes to
 * their five events, and runs a few frames in which things happen to them.
 */
using System;
using UnityEngine;
using UnityEngine.Windowing;

var main = NativeWindowHost.CreateWindow();
var tool = NativeWindowHost.CreateWindow();
// Holds the tool's own focus delegate, so the removal before frame 4 passes the very instance that
// was added.
Action<GameWindow, FocusChangedEventArgs> toolFocus = null;

foreach (var (window, name) in new[] { (main, "main"), (tool, "tool") })
{
    window.onPositionChanged += (w, args) =>
        Console.WriteLine($"  {name}: moved to ({args.position.x}, {args.position.y}) on {args.displayInfo.name}");
    window.onResolutionChanged += (w, args) =>
        Console.WriteLine($"  {name}: {args.width}x{args.height} at {args.refreshRate.value:0.##} Hz, {args.fullScreenMode}");
    Action<GameWindow, FocusChangedEventArgs> focus = (w, args) => Console.WriteLine($"  {name}: focused {args.focused}");
    window.onFocusChanged += focus;
    window.onVisibilityChanged += (w, args) => Console.WriteLine($"  {name}: visible {args.visible}");
    window.onDestruction += w => Console.WriteLine($"  {name}: destroyed");
    if (window == tool)
        toolFocus = focus;
}

var frame = 0;
void RunFrame()
{
    Console.WriteLine($"frame {++frame}");
    NativeWindowHost.Frame();
}

var second = new DisplayInfo { name = "Display 2", width = 2560, height = 1440 };
NativeWindowHost.Move(main, new Vector2Int(100, 80), second);
NativeWindowHost.Resize(tool, new Resolution { width = 800, height = 600, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } }, FullScreenMode.Windowed);
RunFrame();

NativeWindowHost.Resize(main, new Resolution { width = 2560, height = 1440, refreshRateRatio = new RefreshRate { numerator = 144000, denominator = 1001 } }, FullScreenMode.FullScreenWindow);
NativeWindowHost.Focus(main);
NativeWindowHost.Unfocus(main);
NativeWindowHost.Focus(tool);
RunFrame();

NativeWindowHost.Hide(tool);
NativeWindowHost.Show(main);
RunFrame();

// With its focus handler gone, the tool's unfocus in this frame prints nothing, while its show and
// destruction still print.
tool.onFocusChanged -= toolFocus;
NativeWindowHost.Unfocus(tool);
NativeWindowHost.Show(tool);
NativeWindowHost.Destroy(tool);
RunFrame();

NativeWindowHost.Unfocus(main);
RunFrame();

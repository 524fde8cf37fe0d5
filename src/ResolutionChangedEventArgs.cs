#pragma warning disable CS0169

namespace UnityEngine.Windowing
{
    /// <summary>
    /// Event arguments for the <see cref="GameWindow.onResolutionChanged"/> event.
    /// </summary>
    public struct ResolutionChangedEventArgs
    {
        /// <summary>
        /// The amount of pixels of the client area, updated when the window is resized.
        /// </summary>
        public int width { get; internal set; }
        /// <summary>
        /// The amount of pixels of the client area, updated when the window is resized.
        /// </summary>
        public int height { get; internal set; }
        /// <summary>
        /// The fullscreen mode, may change on various events.
        /// </summary>
        public FullScreenMode fullScreenMode { get; internal set; }
        /// <summary>
        /// The refresh rate, updated when the window is moved to another display.
        /// </summary>
        public RefreshRate refreshRate { get; internal set; }
    }
}

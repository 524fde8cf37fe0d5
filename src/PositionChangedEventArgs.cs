#pragma warning disable CS0169

namespace UnityEngine.Windowing
{
    /// <summary>
    /// Event arguments for the <see cref="GameWindow.onPositionChanged"/> event.
    /// </summary>
    public struct PositionChangedEventArgs
    {
        /// <summary>
        /// The position in device-independent units, updated when the window is moved.
        /// </summary>
        public Vector2Int position { get; internal set; }
        /// <summary>
        /// The display information, updated when the window is moved.
        /// </summary>
        public DisplayInfo displayInfo { get; internal set; }
    }
}

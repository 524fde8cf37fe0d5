#pragma warning disable CS0169

namespace UnityEngine.Windowing
{
    /// <summary>
    /// Event arguments for the <see cref="GameWindow.onVisibilityChanged"/> event.
    /// </summary>
    public struct VisibilityChangedEventArgs
    {
        /// <summary>
        /// Whether the window is visible or not, updated when the window is shown or hidden.
        /// </summary>
        public bool visible { get; internal set; }
    }
}

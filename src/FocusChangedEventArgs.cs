using System;
using UnityEngine.Bindings;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;
using Object = UnityEngine.Object;


#pragma warning disable CS0169

namespace UnityEngine.Windowing
{
    /// <summary>
    /// Event arguments for the <see cref="GameWindow.onFocusChanged"/> event.
    /// </summary>
    public struct FocusChangedEventArgs
    {
        /// <summary>
        /// Whether the window received focus or not, updated when the window is focused or unfocused.
        /// </summary>
        public bool focused { get; internal set; }
    }
}

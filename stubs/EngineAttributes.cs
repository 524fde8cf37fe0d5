/*
 * Stand-in for the engine, which is not rebuilt: the marker attributes that the files in src/ put
 * on members the engine's native side and code reload look for. They carry no behaviour here.
 */
using System;

namespace UnityEngine.Scripting
{
    /// <summary>
    /// Marks a member that must be kept because native code calls it.
    /// </summary>
    internal sealed class RequiredMemberAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that the engine's native side calls.
    /// </summary>
    internal sealed class UsedByNativeCodeAttribute : Attribute
    {
    }
}

namespace Unity.Scripting.LifecycleManagement
{
    /// <summary>
    /// Marks a static field that the engine resets when scripts are reloaded.
    /// </summary>
    internal sealed class AutoStaticsCleanupOnCodeReloadAttribute : Attribute
    {
    }
}

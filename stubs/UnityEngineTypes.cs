/*
 * Stand-in for the engine, which is not rebuilt: the plain value types and the base Object that
 * the files in src/ name, with only the members they and the host stand-in use.
 */
namespace UnityEngine
{
    /// <summary>
    /// An integer point, such as a window position.
    /// </summary>
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// The display a window stands on.
    /// </summary>
    public struct DisplayInfo
    {
        public string name;
        public int width;
        public int height;
    }

    /// <summary>
    /// How a window fills its display.
    /// </summary>
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed,
    }

    /// <summary>
    /// A refresh rate kept as a ratio, numerator / denominator hertz.
    /// </summary>
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => (double)numerator / denominator;
    }

    /// <summary>
    /// A window's client size in pixels and its refresh rate.
    /// </summary>
    public struct Resolution
    {
        public int width;
        public int height;
        public RefreshRate refreshRateRatio;
    }

    /// <summary>
    /// The engine's base object; src/ only names it in an alias.
    /// </summary>
    public class Object
    {
    }
}

namespace UnityEngine.Bindings { }

namespace UnityEngine.Scripting.APIUpdating { }

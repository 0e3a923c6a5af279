// Stand-in for the utilities of Unity's experimental Input System (UnityEngine.Experimental.Input.Utilities), not Unity itself.
namespace UnityEngine.Experimental.Input.Utilities
{
    /// <summary>
    /// A mutable list here; the Input System's ReadOnlyArray allows no adding.
    /// </summary>
    public class ReadOnlyArray<T> : System.Collections.Generic.List<T> { }
}

/// <summary>
/// Kinds of EventMessage. Declared in the global namespace so that it wins over
/// UnityEngine.EventType in files that import UnityEngine.
/// </summary>
public enum EventType
{
    /// <summary>
    /// A window was dismissed; sent to the window's requester.
    /// </summary>
    WindowClose
}

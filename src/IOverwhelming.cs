using UnityEngine;

/// <summary>
/// A character that a ruler (boss) can kill with one blow.
/// </summary>
public interface IOverwhelming
{
    /// <summary>
    /// Kills the character at once by the ruler.
    /// </summary>
    void GetOverwhelmed(GameObject src);
}

using UnityEngine;

/// <summary>
/// A soul box that a character can break.
/// </summary>
public interface ISoulBreaker
{
    /// <summary>
    /// Whether the box holds the last death, which cannot be broken.
    /// </summary>
    bool CheckLastDeath();

    /// <summary>
    /// Breaks the box by the character.
    /// </summary>
    void SoulBreak(GameObject who);
}

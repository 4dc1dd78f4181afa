using UnityEngine;

/// <summary>
/// A character's physical status (slowed down, immobile), shown over it. Nothing in the game
/// applies a status yet, so each keeps the value the prefab gives it.
/// </summary>
public class PhysicStatus : MonoBehaviour
{
    /// <summary>
    /// The character moves at half speed.
    /// </summary>
    public bool isSlowDown;

    /// <summary>
    /// The character cannot act.
    /// </summary>
    public bool isImmobile;

    /// <summary>
    /// Whether the character is slowed down.
    /// </summary>
    public bool CheckSlowDown()
    {
        return isSlowDown;
    }

    /// <summary>
    /// Whether the character can act.
    /// </summary>
    public bool CheckCanOperate()
    {
        return !isImmobile;
    }
}

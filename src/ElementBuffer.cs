using UnityEngine;

/// <summary>
/// The element marks shown over a character. Nothing in the game applies one yet; the character
/// hides them when it dies.
/// </summary>
public class ElementBuffer : MonoBehaviour
{
}

using System;
using UnityEngine;

/// <summary>
/// An object a character uses with the interact button; the object's own script handles
/// OnInteract.
/// </summary>
public class Interactable : MonoBehaviour
{
    /// <summary>
    /// Raised with the character that uses the object.
    /// </summary>
    public event Action<GameObject> OnInteract;

    /// <summary>
    /// Whether the object can be used now: while the component is enabled.
    /// </summary>
    public bool CanInteract()
    {
        return enabled;
    }

    /// <summary>
    /// Uses the object by the character.
    /// </summary>
    public void Interact(GameObject who)
    {
        OnInteract?.Invoke(who);
    }
}

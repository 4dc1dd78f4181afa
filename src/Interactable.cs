using System;
using UnityEngine;

/// <summary>
/// An object a character uses with the interact button while the player touches its trigger
/// collider; the object's own script handles OnInteract.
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

    // A player that touches the object can use it.
    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            player.RegisterInteractable(gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        if (player != null)
        {
            player.UnregisterInteractable(gameObject);
        }
    }
}

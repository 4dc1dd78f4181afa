using System;
using UnityEngine;

/// <summary>
/// An object a character collects by coming near; its collider is tagged "Pickup…".
/// </summary>
public interface IPickup
{
    /// <summary>
    /// Collects the object by the character.
    /// </summary>
    void Pickup(GameObject who);
}

/// <summary>
/// Tag checks for pickups.
/// </summary>
public static class PickupTagExtensions
{
    /// <summary>
    /// Whether the tag marks a pickup: "Pickup" or a tag starting with it.
    /// </summary>
    public static bool CheckPickupTag(this string tag)
    {
        return tag.StartsWith("Pickup", StringComparison.Ordinal);
    }
}

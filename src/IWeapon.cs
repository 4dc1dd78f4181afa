using UnityEngine;

/// <summary>
/// A weapon a character holds.
/// </summary>
public interface IWeapon
{
    /// <summary>
    /// The weapon type, 0 to 11.
    /// </summary>
    int GetWeaponType();

    /// <summary>
    /// Mana one attack costs.
    /// </summary>
    float GetWeaponManaCost();

    /// <summary>
    /// Whether the weapon's cooldown has passed.
    /// </summary>
    bool Ready();

    /// <summary>
    /// Attacks from the position along the direction.
    /// </summary>
    void DoAttack(Vector2 pos, Vector2 dir);
}

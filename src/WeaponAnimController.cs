using UnityEngine;

/// <summary>
/// Shows a weapon in the character's hand and plays its attack effect.
/// </summary>
public class WeaponAnimController : MonoBehaviour
{
    /// <summary>
    /// The attack effect (set in the prefab); a gun's effect sits at its gun point.
    /// </summary>
    public ParticleController weaponFX;

    /// <summary>
    /// Plays the attack effect.
    /// </summary>
    public void DoAttack()
    {
        weaponFX.StartPlay();
    }

    /// <summary>
    /// Where the attack effect is, the point a gun fires from.
    /// </summary>
    public Vector3 GetEffectPosition()
    {
        return weaponFX.transform.position;
    }
}

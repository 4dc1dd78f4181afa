using UnityEngine;

/// <summary>
/// A weapon in one of the player's hands. Its kind (WeaponConfig) decides the attack: melee hits
/// around the character along its facing, a gun shoots along the aim, magic strikes an area at
/// the cast point. Hit characters on the target layers take the damage.
/// </summary>
public class PlayerWeapon : IWeapon
{
    // Melee: a circle of this radius, its centre this far ahead of the character
    private const float MELEE_RADIUS = 1.5f;
    private const float MELEE_REACH = 1f;
    // Gun: the shot's radius and range
    private const float SHOT_RADIUS = 0.2f;
    private const float SHOT_RANGE = 12f;

    private readonly int weaponType;
    private readonly GameObject owner;
    private readonly LayerMask targetMask;
    private readonly CommonTimer cooldownTimer;

    /// <summary>
    /// A weapon of the type held by the owner, hitting the layers of the mask; it is ready at once.
    /// </summary>
    public PlayerWeapon(int weaponType, GameObject owner, LayerMask targetMask)
    {
        this.weaponType = weaponType;
        this.owner = owner;
        this.targetMask = targetMask;
        float cooldown = WeaponConfig.CheckMagicWeapon(weaponType) ? 1f : WeaponConfig.CheckShootWeapon(weaponType) ? 0.3f : 0.5f;
        cooldownTimer = new CommonTimer(cooldown, false);
    }

    /// <summary>
    /// The weapon type, 0 to 11.
    /// </summary>
    public int GetWeaponType()
    {
        return weaponType;
    }

    /// <summary>
    /// Mana per attack: 15 for magic, 2 for a gun, 5 for melee.
    /// </summary>
    public float GetWeaponManaCost()
    {
        return WeaponConfig.CheckMagicWeapon(weaponType) ? 15f : WeaponConfig.CheckShootWeapon(weaponType) ? 2f : 5f;
    }

    /// <summary>
    /// Whether the cooldown since the last attack has passed.
    /// </summary>
    public bool Ready()
    {
        return cooldownTimer.Done;
    }

    /// <summary>
    /// Advances the cooldown.
    /// </summary>
    public void UpdateTimer(float deltaTime)
    {
        cooldownTimer.UpdateTimer(deltaTime);
    }

    /// <summary>
    /// Attacks and starts the cooldown. Melee deals 10 physic damage around pos + dir; a gun
    /// deals 6 to the first target along dir from pos; magic deals 20 of its hand's element to
    /// everything within radius 3 (type 10) or 5 (type 11) of pos. The damage upgrade adds to
    /// melee and gun hits, magic enhance to magic hits.
    /// </summary>
    public void DoAttack(Vector2 pos, Vector2 dir)
    {
        DynamicDataService data = GameSystem.Instance.dynamicData;
        if (WeaponConfig.CheckMagicWeapon(weaponType))
        {
            float radius = weaponType == 10 ? 3f : 5f;
            int element = data.GetPlayerLeftWeapon() == this ? data.GetPlayerLeftElement() : data.GetPlayerRightElement();
            HitAll(Physics2D.OverlapCircleAll(pos, radius, targetMask), 0f, element, 20f + data.GetPlayerMagicBonus());
        }
        else if (WeaponConfig.CheckShootWeapon(weaponType))
        {
            RaycastHit2D hit = Physics2D.CircleCast(pos, SHOT_RADIUS, dir.normalized, SHOT_RANGE, targetMask);
            if (hit)
            {
                HitAll(new Collider2D[] { hit.collider }, 6f + data.GetPlayerDamageBonus(), 0, 0f);
            }
        }
        else
        {
            HitAll(Physics2D.OverlapCircleAll(pos + dir.normalized * MELEE_REACH, MELEE_RADIUS, targetMask), 10f + data.GetPlayerDamageBonus(), 0, 0f);
        }
        cooldownTimer.ResetTimer();
    }

    // Deals the damage to every character among the colliders, other than the owner; each hit
    // gives the player back the hit health of its upgrade
    private void HitAll(Collider2D[] hits, float physic, int element, float magic)
    {
        DynamicDataService data = GameSystem.Instance.dynamicData;
        foreach (Collider2D hit in hits)
        {
            BaseCharacterController target = hit.GetComponent<BaseCharacterController>();
            if (target != null && target.gameObject != owner)
            {
                target.TakeDamage(physic, element, magic, weaponType);
                data.PlayerRestoreHealth(data.GetPlayerHitHealth());
            }
        }
    }
}

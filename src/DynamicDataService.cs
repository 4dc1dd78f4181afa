using SeldaDex.Services.Broadcast;
using UnityEngine;

/// <summary>
/// The player's numbers for one run: health, mana, shields, resources, elements, weapons and
/// upgrade levels. Changes the stage screens show are broadcast (StatusChange, ElementSwitch,
/// WeaponChange).
/// </summary>
public class DynamicDataService
{
    // Base values and the step each upgrade level adds.
    private const float BASE_HEALTH = 100f;
    private const float HEALTH_STEP = 10f;
    private const float BASE_MANA = 100f;
    private const float MANA_STEP = 10f;
    private const float MANA_RESTORE_PER_SECOND = 5f;
    private const float BASE_PHYSIC_SHIELD = 50f;
    private const float PHYSIC_SHIELD_STEP = 10f;
    private const float BASE_MAGIC_SHIELD = 50f;
    private const float MAGIC_SHIELD_STEP = 10f;
    private const float RESIST_STEP = 1f;
    private const float BASE_MOVE_SPEED = 5f;
    private const float MOVE_SPEED_STEP = 0.5f;
    private const float BASE_DODGE_COOLDOWN = 1.5f;
    private const float DODGE_COOLDOWN_STEP = 0.1f;
    private const float MIN_DODGE_COOLDOWN = 0.5f;
    private const float DAMAGE_STEP = 2f;
    private const float MAGIC_ENHANCE_STEP = 4f;
    private const float HIT_HEALTH_STEP = 1f;
    /// <summary>Points that one magic essence restores.</summary>
    private const float POINTS_PER_ESSENCE = 10f;
    private const int BASE_LEFT_WEAPON = 0;
    private const int BASE_RIGHT_WEAPON = 5;
    private const int BASE_LEFT_ELEMENT = 0;
    private const int BASE_RIGHT_ELEMENT = 1;
    private const int BASE_SHIELD_ELEMENT = 0;

    private float health;
    private float mana;
    private float physicShield;
    private float magicShield;
    private int magicEssence;
    private int commonMaterial;

    private int leftElement;
    private int rightElement;
    private int shieldElement;
    private int leftWeaponType;
    private int rightWeaponType;
    private PlayerWeapon leftWeapon;
    private PlayerWeapon rightWeapon;

    private int healthUpgrade;
    private int manaUpgrade;
    private int physicShieldUpgrade;
    private int magicShieldUpgrade;
    private int physicResistUpgrade;
    private int magicResistUpgrade;
    private int magicEnhance;
    private int moveSpeedUpgrade;
    private int damageUpgrade;
    private int dodgeCooldownUpgrade;
    private int hitHealthUpgrade;

    /// <summary>
    /// Starts with the base data.
    /// </summary>
    public DynamicDataService()
    {
        ResetPlayerData();
    }

    /// <summary>
    /// Resets every value, pick and upgrade to its base, with full health, mana and shields.
    /// </summary>
    public void ResetPlayerData()
    {
        healthUpgrade = manaUpgrade = physicShieldUpgrade = magicShieldUpgrade = 0;
        physicResistUpgrade = magicResistUpgrade = magicEnhance = moveSpeedUpgrade = 0;
        damageUpgrade = dodgeCooldownUpgrade = hitHealthUpgrade = 0;
        health = GetMaxHealth();
        mana = GetMaxMana();
        physicShield = GetMaxPhysicShield();
        magicShield = GetMaxMagicShield();
        magicEssence = 0;
        commonMaterial = 0;
        leftElement = BASE_LEFT_ELEMENT;
        rightElement = BASE_RIGHT_ELEMENT;
        shieldElement = BASE_SHIELD_ELEMENT;
        leftWeaponType = BASE_LEFT_WEAPON;
        rightWeaponType = BASE_RIGHT_WEAPON;
        NotifyStatusChange();
    }

    #region Health, mana and shields
    private float GetMaxHealth() { return BASE_HEALTH + HEALTH_STEP * healthUpgrade; }
    private float GetMaxMana() { return BASE_MANA + MANA_STEP * manaUpgrade; }
    private float GetMaxPhysicShield() { return BASE_PHYSIC_SHIELD + PHYSIC_SHIELD_STEP * physicShieldUpgrade; }
    private float GetMaxMagicShield() { return BASE_MAGIC_SHIELD + MAGIC_SHIELD_STEP * magicShieldUpgrade; }

    /// <summary>Health over its maximum, 1 when full.</summary>
    public float GetPlayerHealthPercentage() { return health / GetMaxHealth(); }
    /// <summary>Mana over its maximum.</summary>
    public float GetPlayerManaPercentage() { return mana / GetMaxMana(); }
    /// <summary>Physic shield over its maximum.</summary>
    public float GetPhysicShieldPercentage() { return physicShield / GetMaxPhysicShield(); }
    /// <summary>Magic shield over its maximum.</summary>
    public float GetMagicShieldPercentage() { return magicShield / GetMaxMagicShield(); }

    /// <summary>True while health is above 0.</summary>
    public bool PlayerHasHealth() { return health > 0f; }
    /// <summary>True while the physic shield is above 0.</summary>
    public bool PlayerHasPhysicShield() { return physicShield > 0f; }
    /// <summary>True while the magic shield is above 0.</summary>
    public bool PlayerHasMagicShield() { return magicShield > 0f; }
    /// <summary>True when the mana covers the cost.</summary>
    public bool CheckPlayerMana(float cost) { return mana >= cost; }

    /// <summary>Restores health up to its maximum.</summary>
    public void PlayerRestoreHealth(float value) { ChangeValue(ref health, value, GetMaxHealth()); }
    /// <summary>Takes a positive amount off health, down to 0.</summary>
    public void PlayerDamageHealth(float value) { ChangeValue(ref health, -value, GetMaxHealth()); }
    /// <summary>Restores the physic shield up to its maximum.</summary>
    public void PlayerRestorePhysicShield(float value) { ChangeValue(ref physicShield, value, GetMaxPhysicShield()); }
    /// <summary>Takes a positive amount off the physic shield, down to 0.</summary>
    public void PlayerReducePhysicShield(float value) { ChangeValue(ref physicShield, -value, GetMaxPhysicShield()); }
    /// <summary>Restores the magic shield up to its maximum.</summary>
    public void PlayerRestoreMagicShield(float value) { ChangeValue(ref magicShield, value, GetMaxMagicShield()); }
    /// <summary>Takes a positive amount off the magic shield, down to 0.</summary>
    public void PlayerReduceMagicShield(float value) { ChangeValue(ref magicShield, -value, GetMaxMagicShield()); }
    /// <summary>Spends mana, down to 0.</summary>
    public void PlayerConsumeMana(float cost) { ChangeValue(ref mana, -cost, GetMaxMana()); }
    /// <summary>Refills health.</summary>
    public void PlayerResetHealth() { ChangeValue(ref health, GetMaxHealth(), GetMaxHealth()); }
    /// <summary>Refills the physic shield.</summary>
    public void PlayerResetPhysicShield() { ChangeValue(ref physicShield, GetMaxPhysicShield(), GetMaxPhysicShield()); }
    /// <summary>Refills the magic shield.</summary>
    public void PlayerResetMagicShield() { ChangeValue(ref magicShield, GetMaxMagicShield(), GetMaxMagicShield()); }

    /// <summary>
    /// Mana comes back over time while the game runs.
    /// </summary>
    public void UpdateManaAutoRestore(float deltaTime)
    {
        if (mana < GetMaxMana())
        {
            ChangeValue(ref mana, MANA_RESTORE_PER_SECOND * deltaTime, GetMaxMana());
        }
    }

    /// <summary>Essence a full health refill costs (positive), 0 when full, negative when short.</summary>
    public int CheckHealthRecoverEssence() { return CheckRecoverEssence(health, GetMaxHealth()); }
    /// <summary>Essence a full physic shield refill costs, as CheckHealthRecoverEssence.</summary>
    public int CheckPhysicShieldRecoverEssence() { return CheckRecoverEssence(physicShield, GetMaxPhysicShield()); }
    /// <summary>Essence a full magic shield refill costs, as CheckHealthRecoverEssence.</summary>
    public int CheckMagicShieldRecoverEssence() { return CheckRecoverEssence(magicShield, GetMaxMagicShield()); }

    /// <summary>
    /// One essence per 10 missing points, rounded up; negated when the essence count is short.
    /// For example 25 missing points cost 3.
    /// </summary>
    private int CheckRecoverEssence(float value, float max)
    {
        int cost = Mathf.CeilToInt((max - value) / POINTS_PER_ESSENCE);
        return magicEssence >= cost ? cost : -cost;
    }

    private void ChangeValue(ref float value, float delta, float max)
    {
        value = Mathf.Clamp(value + delta, 0f, max);
        NotifyStatusChange();
    }
    #endregion

    #region Resources
    /// <summary>Magic essence, spent on heals and refills.</summary>
    public int GetPlayerMagicEssenceCount() { return magicEssence; }
    /// <summary>Common material, spent on upgrades.</summary>
    public int GetPlayerCommonMaterialCount() { return commonMaterial; }

    /// <summary>Adds (or with a negative delta spends) magic essence.</summary>
    public void ChangePlayerMagicEssence(int delta)
    {
        magicEssence += delta;
        NotifyStatusChange();
    }

    /// <summary>Adds (or with a negative delta spends) common material.</summary>
    public void ChangePlayerCommonMaterial(int delta)
    {
        commonMaterial += delta;
        NotifyStatusChange();
    }

    /// <summary>True when the material count covers the cost of an upgrade from this level.</summary>
    public bool CheckUpgradeCommonMaterial(int level)
    {
        return commonMaterial >= GlobalConfigs.CalculateMaterialCost(level);
    }
    #endregion

    #region Elements and weapons
    /// <summary>Element of the left hand, 0 to 5.</summary>
    public int GetPlayerLeftElement() { return leftElement; }
    /// <summary>Element of the right hand, 0 to 5.</summary>
    public int GetPlayerRightElement() { return rightElement; }
    /// <summary>Element of the magic shield, 0 to 5.</summary>
    public int GetMagicShieldElement() { return shieldElement; }
    /// <summary>Weapon type of the left hand, 0 to 11.</summary>
    public int GetPlayerLeftWeaponType() { return leftWeaponType; }
    /// <summary>Weapon type of the right hand, 0 to 11.</summary>
    public int GetPlayerRightWeaponType() { return rightWeaponType; }
    /// <summary>The left weapon built by UpdatePlayerWeapon.</summary>
    public IWeapon GetPlayerLeftWeapon() { return leftWeapon; }
    /// <summary>The right weapon built by UpdatePlayerWeapon.</summary>
    public IWeapon GetPlayerRightWeapon() { return rightWeapon; }

    /// <summary>Changes the left hand's element.</summary>
    public void ChangeLeftElement(int element)
    {
        leftElement = element;
        Broadcast("ElementSwitch", "LeftElement");
    }

    /// <summary>Changes the right hand's element.</summary>
    public void ChangeRightElement(int element)
    {
        rightElement = element;
        Broadcast("ElementSwitch", "RightElement");
    }

    /// <summary>Changes the magic shield's element.</summary>
    public void SetupMagicShieldElement(int element)
    {
        shieldElement = element;
        Broadcast("ElementSwitch", "ShieldElement");
    }

    /// <summary>Picks the left hand's weapon type.</summary>
    public void SetupPlayerLeftWeapon(int type)
    {
        leftWeaponType = type;
        Broadcast("WeaponChange", "LeftWeapon");
    }

    /// <summary>Picks the right hand's weapon type.</summary>
    public void SetupPlayerRightWeapon(int type)
    {
        rightWeaponType = type;
        Broadcast("WeaponChange", "RightWeapon");
    }

    /// <summary>
    /// Builds both hands' weapons for their owner, hitting the layers of the mask.
    /// </summary>
    public void UpdatePlayerWeapon(GameObject owner, LayerMask targetMask)
    {
        leftWeapon = new PlayerWeapon(leftWeaponType, owner, targetMask);
        rightWeapon = new PlayerWeapon(rightWeaponType, owner, targetMask);
    }

    /// <summary>
    /// Advances both weapons' cooldowns.
    /// </summary>
    public void UpdateWeaponTimer(float deltaTime)
    {
        leftWeapon.UpdateTimer(deltaTime);
        rightWeapon.UpdateTimer(deltaTime);
    }
    #endregion

    #region Upgrades and derived values
    /// <summary>Movement speed, also the dodge distance.</summary>
    public float GetPlayerMoveSpeed() { return BASE_MOVE_SPEED + MOVE_SPEED_STEP * moveSpeedUpgrade; }
    /// <summary>Dodge cooldown in seconds, shorter with each upgrade down to a floor.</summary>
    public float GetDodgeCooldownTime() { return Mathf.Max(MIN_DODGE_COOLDOWN, BASE_DODGE_COOLDOWN - DODGE_COOLDOWN_STEP * dodgeCooldownUpgrade); }
    /// <summary>Physic resistance; damage is multiplied by 1 / (0.1 * res + 1).</summary>
    public float GetPlayerPhysicResist() { return RESIST_STEP * physicResistUpgrade; }
    /// <summary>Magic resistance; damage is multiplied by 1 / (0.1 * res + 1).</summary>
    public float GetPlayerMagicResist() { return RESIST_STEP * magicResistUpgrade; }
    /// <summary>Damage added to each melee and gun hit.</summary>
    public float GetPlayerDamageBonus() { return DAMAGE_STEP * damageUpgrade; }
    /// <summary>Damage added to each magic hit.</summary>
    public float GetPlayerMagicBonus() { return MAGIC_ENHANCE_STEP * magicEnhance; }
    /// <summary>Health the player gets back for each hit that lands.</summary>
    public float GetPlayerHitHealth() { return HIT_HEALTH_STEP * hitHealthUpgrade; }

    /// <summary>Upgrade level of type 0.</summary>
    public int GetHealthUpgrade() { return healthUpgrade; }
    /// <summary>Upgrade level of type 1.</summary>
    public int GetManaUpgrade() { return manaUpgrade; }
    /// <summary>Upgrade level of type 2.</summary>
    public int GetPhysicShieldUpgrade() { return physicShieldUpgrade; }
    /// <summary>Upgrade level of type 3.</summary>
    public int GetMagicShieldUpgrade() { return magicShieldUpgrade; }
    /// <summary>Upgrade level of type 4.</summary>
    public int GetPhysicResistUpgrade() { return physicResistUpgrade; }
    /// <summary>Upgrade level of type 5.</summary>
    public int GetMagicResistUpgrade() { return magicResistUpgrade; }
    /// <summary>Upgrade level of type 6.</summary>
    public int GetMagicEnhance() { return magicEnhance; }
    /// <summary>Upgrade level of type 7.</summary>
    public int GetMoveSpeedUpgrade() { return moveSpeedUpgrade; }
    /// <summary>Upgrade level of type 8.</summary>
    public int GetDamageUpgrade() { return damageUpgrade; }
    /// <summary>Upgrade level of type 9.</summary>
    public int GetDodgeCooldownUpgrade() { return dodgeCooldownUpgrade; }
    /// <summary>Upgrade level of type 10.</summary>
    public int GetHitHealthUpgrade() { return hitHealthUpgrade; }

    /// <summary>Raises maximum health; the new points come filled.</summary>
    public void UpgradePlayerHealth() { healthUpgrade++; PlayerRestoreHealth(HEALTH_STEP); }
    /// <summary>Raises maximum mana; the new points come filled.</summary>
    public void UpgradePlayerMana() { manaUpgrade++; ChangeValue(ref mana, MANA_STEP, GetMaxMana()); }
    /// <summary>Raises the physic shield's maximum; the new points come filled.</summary>
    public void UpgradePhysicShield() { physicShieldUpgrade++; PlayerRestorePhysicShield(PHYSIC_SHIELD_STEP); }
    /// <summary>Raises the magic shield's maximum; the new points come filled.</summary>
    public void UpgradeMagicShield() { magicShieldUpgrade++; PlayerRestoreMagicShield(MAGIC_SHIELD_STEP); }
    /// <summary>Raises physic resistance.</summary>
    public void UpgradePhysicResist() { physicResistUpgrade++; }
    /// <summary>Raises magic resistance.</summary>
    public void UpgradeMagicResist() { magicResistUpgrade++; }
    /// <summary>Raises the magic enhance level.</summary>
    public void UpgradeMagicEnhance() { magicEnhance++; }
    /// <summary>Raises movement speed.</summary>
    public void UpgradeMoveSpeed() { moveSpeedUpgrade++; }
    /// <summary>Raises the damage level.</summary>
    public void UpgradeDamage() { damageUpgrade++; }
    /// <summary>Shortens the dodge cooldown.</summary>
    public void UpgradeDodgeCooldown() { dodgeCooldownUpgrade++; }
    /// <summary>Raises the hit health level.</summary>
    public void UpgradeHitHealth() { hitHealthUpgrade++; }
    #endregion

    private static void NotifyStatusChange()
    {
        Broadcast("StatusChange", "PlayerStatus");
    }

    private static void Broadcast(string action, string content)
    {
        BroadcastService.Instance.BroadcastInformation(BroadcastInformation.CreateInformation(action, content));
    }
}

/// <summary>
/// Weapon names and kinds, indexed by weapon type 0 to 11: 0 to 4 are melee, 5 to 9 guns, 10 and
/// 11 magic.
/// </summary>
public static class WeaponConfig
{
    /// <summary>
    /// Display names of the twelve weapon types.
    /// </summary>
    public static string[] weaponNameList = new string[]
    {
        "长剑", "短刀", "战斧", "长枪", "战锤",
        "手枪", "冲锋枪", "霰弹枪", "步枪", "狙击枪",
        "魔法球", "魔法杖",
    };

    /// <summary>
    /// Melee weapons, types 0 to 4.
    /// </summary>
    public static bool CheckCloseWeapon(int type)
    {
        return type >= 0 && type <= 4;
    }

    /// <summary>
    /// Guns, types 5 to 9; the same set as CheckShootWeapon.
    /// </summary>
    public static bool CheckGunWeapon(int type)
    {
        return type >= 5 && type <= 9;
    }

    /// <summary>
    /// Weapons that fire shots: the guns.
    /// </summary>
    public static bool CheckShootWeapon(int type)
    {
        return CheckGunWeapon(type);
    }

    /// <summary>
    /// Magic weapons, types 10 and 11.
    /// </summary>
    public static bool CheckMagicWeapon(int type)
    {
        return type == 10 || type == 11;
    }
}

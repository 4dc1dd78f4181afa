using System.Collections.Generic;

/// <summary>
/// Game-wide display names and the upgrade cost rule.
/// </summary>
public static class GlobalConfigs
{
    /// <summary>
    /// Input type names, indexed by the InputManager.BaseInput constants; only entry 2 (touch) is
    /// offered.
    /// </summary>
    public static List<string> GameInputTypeNameList = new List<string>
    {
        "键盘鼠标", "游戏手柄", "触屏操作",
    };

    /// <summary>
    /// Upgrade titles, indexed by upgrade type 0 to 10.
    /// </summary>
    public static IList<string> PlayerUpgradeTypeNameList = new List<string>
    {
        "生命强化", "法力强化", "物理护盾强化", "魔法护盾强化", "物理抗性", "魔法抗性",
        "魔力增幅", "移动速度", "伤害强化", "闪烁冷却", "击中回复",
    };

    /// <summary>
    /// Upgrade descriptions, indexed by upgrade type 0 to 10.
    /// </summary>
    public static IList<string> PlayerUpgradeTypeInfoList = new List<string>
    {
        "提升生命值上限", "提升法力值上限", "提升物理护盾上限", "提升魔法护盾上限",
        "减少受到的物理伤害", "减少受到的魔法伤害", "提升魔法武器的威力", "提升移动速度与闪烁距离",
        "提升武器造成的伤害", "缩短闪烁的冷却时间", "击中敌人时回复生命值",
    };

    /// <summary>
    /// Common material cost of the next upgrade from a level: 10 per level, starting at 10.
    /// </summary>
    public static int CalculateMaterialCost(int level)
    {
        return (level + 1) * 10;
    }
}

/// <summary>
/// Element names, indexed by element 0 to 5.
/// </summary>
public static class ElementConfig
{
    /// <summary>
    /// Full display names of the six elements.
    /// </summary>
    public static string[] elementLongNameList = new string[]
    {
        "流水元素", "烈焰元素", "寒冰元素", "雷霆元素", "大地元素", "疾风元素",
    };
}

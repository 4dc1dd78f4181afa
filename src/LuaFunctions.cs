/// <summary>
/// The game's functions for Lua scripts, reached there as API (= functions.instance).
/// </summary>
public class LuaFunctions
{
    /// <summary>
    /// The instance the preload code hands to the scripts.
    /// </summary>
    public static LuaFunctions instance = new LuaFunctions();
}

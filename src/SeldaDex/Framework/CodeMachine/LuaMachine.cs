using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MoonSharp.Interpreter;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;

namespace SeldaDex.Framework.CodeMachine
{
    /// <summary>
    /// The game's Lua interpreter (MoonSharp). C# types are exposed as Lua globals and preload code
    /// is collected first; Initialize then starts a script, runs the preload code and the entry
    /// script "Lua/&lt;name&gt;.lua" from streaming assets. Lua print goes to the engine log.
    /// </summary>
    public class LuaMachine
    {
        /// <summary>
        /// The one machine of the game.
        /// </summary>
        public static readonly LuaMachine Machine = new LuaMachine();

        private readonly Dictionary<string, Type> globalTypes = new Dictionary<string, Type>();
        private readonly StringBuilder preloadCode = new StringBuilder();

        private Script luaScript;

        /// <summary>
        /// Finds the C# type by its simple name in the loaded assemblies and exposes its static
        /// members as the Lua global luaName; its instances become usable from Lua too.
        /// </summary>
        public void LoadType(string typeName, string luaName)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == typeName);
            UserData.RegisterType(type);
            globalTypes[luaName] = type;
        }

        /// <summary>
        /// Adds Lua code that runs before the entry script.
        /// </summary>
        public void AppendCustomPreloadCode(string code)
        {
            preloadCode.AppendLine(code);
        }

        /// <summary>
        /// Starts a new script with the loaded types, runs the preload code, then the entry script.
        /// </summary>
        public void Initialize(string entryScript)
        {
            luaScript = new Script();
            luaScript.Options.DebugPrint = message => Debug.Log(message);
            foreach (KeyValuePair<string, Type> global in globalTypes)
            {
                luaScript.Globals[global.Key] = UserData.CreateStatic(global.Value);
            }
            luaScript.DoString(preloadCode.ToString());
            luaScript.DoString(BetterStreamingAssets.ReadAllText("Lua/" + entryScript + ".lua"), null, entryScript);
        }
    }
}

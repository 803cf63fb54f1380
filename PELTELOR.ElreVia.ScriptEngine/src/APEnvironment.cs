// Part of the script engine (part 237) that its files use but that was not shipped: its access to the host services,
// written for this build with the members its files call.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Static access to the host services the script engine uses.</summary>
    internal static class APEnvironment
    {
        public static IEngine3 Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine3>(); }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return (IMessageServiceWithKeys)Engine.MessageService; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(); }
        }

        /// <summary>The script engine (this plug-in's engine class, which the host registers as a system instance).</summary>
        public static IScriptEngine5 ScriptEngine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IScriptEngine5>(); }
        }

        /// <summary>The script drivers of the loaded plug-ins, each created once.</summary>
        public static IEnumerable<IScriptDriver> ScriptDrivers
        {
            get
            {
                if (s_scriptDrivers == null)
                    s_scriptDrivers = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IScriptDriver).FullName)
                        .Select(guid => ComponentManager.Singleton.CreateInstance<IScriptDriver>(guid)).ToList();
                return s_scriptDrivers;
            }
        }

        public static Profile ActiveProfile
        {
            get { return ComponentManager.Singleton.ActiveProfile; }
        }

        public static string ProfileName
        {
            get { return ComponentManager.Singleton.ActiveProfileName; }
        }

        static List<IScriptDriver> s_scriptDrivers;
    }
}

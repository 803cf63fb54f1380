// Stand-in half of the host's online script driver plug-in (type OnlineInstanceRegister): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>What a script run holds that must be released when the run ends.</summary>
    internal static class OnlineInstanceRegister
    {
        private static readonly Dictionary<ScriptExecutionEventArgs, List<IDisposable>> s_instances = new Dictionary<ScriptExecutionEventArgs, List<IDisposable>>();

        internal static void Register(ScriptExecutionEventArgs execution, IDisposable instance)
        {
            lock (s_instances)
            {
                List<IDisposable> list;
                if (!s_instances.TryGetValue(execution, out list))
                {
                    list = new List<IDisposable>();
                    s_instances.Add(execution, list);
                }
                list.Add(instance);
            }
        }

        /// <summary>Disposes all that was registered for the run.</summary>
        internal static void DisposeAll(ScriptExecutionEventArgs execution)
        {
            List<IDisposable> list;
            lock (s_instances)
            {
                if (!s_instances.TryGetValue(execution, out list))
                    return;
                s_instances.Remove(execution);
            }
            foreach (IDisposable instance in list)
                instance.Dispose();
        }
    }
}

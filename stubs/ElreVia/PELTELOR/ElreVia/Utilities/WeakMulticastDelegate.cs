// Stand-in of the host (IDE core) type WeakMulticastDelegate: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A list of event handlers that holds their targets weakly: a subscriber that is collected
    /// is no longer called. A null list stands for no handlers.
    /// </summary>
    public class WeakMulticastDelegate
    {
        readonly List<Entry> _entries = new List<Entry>();

        class Entry
        {
            internal WeakReference Target;   // null for a static method
            internal MethodInfo Method;

            internal bool Matches(Delegate d)
            {
                return Method == d.Method && (Target == null ? d.Target == null : ReferenceEquals(Target.Target, d.Target));
            }
        }

        /// <summary>Adds the handlers of <paramref name="value"/> that are not in the list yet.</summary>
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate list, Delegate value)
        {
            if (value == null)
                return list;
            if (list == null)
                list = new WeakMulticastDelegate();
            foreach (Delegate d in value.GetInvocationList())
            {
                if (!list._entries.Exists(e => e.Matches(d)))
                    list._entries.Add(new Entry { Target = d.Target == null ? null : new WeakReference(d.Target), Method = d.Method });
            }
            return list;
        }

        /// <summary>Removes the handlers of <paramref name="value"/>; null when none is left.</summary>
        public static WeakMulticastDelegate Remove(WeakMulticastDelegate list, Delegate value)
        {
            if (list == null || value == null)
                return list;
            foreach (Delegate d in value.GetInvocationList())
                list._entries.RemoveAll(e => e.Matches(d));
            return list._entries.Count == 0 ? null : list;
        }

        /// <summary>Calls every handler whose target is alive with the arguments; collected ones are dropped.</summary>
        public void Invoke(params object[] args)
        {
            foreach (Entry entry in _entries.ToArray())
            {
                object target = null;
                if (entry.Target != null)
                {
                    target = entry.Target.Target;
                    if (target == null)
                    {
                        _entries.Remove(entry);
                        continue;
                    }
                }
                try
                {
                    entry.Method.Invoke(target, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}

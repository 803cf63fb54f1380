// Missing vendor code (ALDARIO.Utilities.WeakEvents), written for part 105: an event that does not keep its listeners alive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALDARIO.Utilities.WeakEvents
{
    /// <summary>
    /// An event whose handlers are held through weak references to their targets: a listener that
    /// is no longer referenced elsewhere is collected and silently dropped.
    /// </summary>
    public class WeakEvent<TDelegate> where TDelegate : class
    {
        class Entry
        {
            public WeakReference Target;
            public MethodInfo Method;
        }

        readonly List<Entry> _entries = new List<Entry>();

        public void AddHandler(TDelegate handler)
        {
            Delegate d = handler as Delegate;
            if (d == null)
                return;
            lock (_entries)
            {
                foreach (Delegate single in d.GetInvocationList())
                    _entries.Add(new Entry { Target = single.Target == null ? null : new WeakReference(single.Target), Method = single.Method });
            }
        }

        public void RemoveHandler(TDelegate handler)
        {
            Delegate d = handler as Delegate;
            if (d == null)
                return;
            lock (_entries)
            {
                foreach (Delegate single in d.GetInvocationList())
                {
                    int index = _entries.FindIndex(e => e.Method == single.Method && (e.Target == null ? single.Target == null : ReferenceEquals(e.Target.Target, single.Target)));
                    if (index >= 0)
                        _entries.RemoveAt(index);
                }
            }
        }

        /// <summary>Calls every live handler with the given arguments; handlers of collected targets are dropped.</summary>
        public void Raise(object sender, EventArgs e)
        {
            List<KeyValuePair<object, MethodInfo>> calls = new List<KeyValuePair<object, MethodInfo>>();
            lock (_entries)
            {
                for (int i = _entries.Count - 1; i >= 0; i--)
                {
                    object target = _entries[i].Target == null ? null : _entries[i].Target.Target;
                    if (_entries[i].Target != null && target == null)
                        _entries.RemoveAt(i);
                    else
                        calls.Insert(0, new KeyValuePair<object, MethodInfo>(target, _entries[i].Method));
                }
            }
            foreach (KeyValuePair<object, MethodInfo> call in calls)
            {
                try
                {
                    call.Value.Invoke(call.Key, new object[] { sender, e });
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}

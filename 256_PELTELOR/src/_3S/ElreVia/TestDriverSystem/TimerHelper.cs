/*
 * Keeps named timers in a static dictionary, so that a start action and a later stop action,
 * possibly in different test cases, can measure elapsed time. StartTimer records the start time
 * and registers a scope object both with the execution context at global scope and in the
 * dictionary. StopTimer reads and removes that entry and deactivates the scope object. A timer
 * that was never stopped is removed when its scope object is disposed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    static class TimerHelper
    {
        #region TimerScopeObject-Class
        
        private class TimerScopeObject : IDisposable
        {
            private readonly string _identifier;
            private string _name;
            private DateTime _startTime;

            public TimerScopeObject(string stName, DateTime startTime)
            {
                _identifier = Guid.NewGuid().ToString();
                _name = stName;
                _startTime = startTime;
            }

            public string Identifier
            {
                get { return _identifier; }
            }

            public string Name
            {
                get { return _name; }
            }

            public DateTime StartTime
            {
                get { return _startTime; }
            }
            
            public void Deactivate()
            {
                // Clearing the name makes a later Dispose do nothing, so a stopped timer cannot
                // remove a newer timer started under the same name. For example, after start T,
                // stop T and start T again, disposing the first object leaves the second timer in
                // place.
                _name = null; 
            }

            public void Dispose()
            {
                if (_name != null)
                {
                    s_timers.Remove(_name);
                    _name = null;
                }
            }
        }
        #endregion // TimerScopeObject-Class

        /// <summary>
        /// Keyed by timer name with the default, case-sensitive comparer, so only one timer per
        /// name can run at a time.
        /// </summary>
        static Dictionary<string, TimerScopeObject> s_timers = new Dictionary<string, TimerScopeObject>();

        internal static DateTime StartTimer(String stName, IExecutionContext context)
        {
            if (s_timers.ContainsKey(stName))
            {
                throw new InvalidOperationException(string.Format(Strings.Error_Timer0AlreadyRunning, stName));
            }

            DateTime startTime = DateTime.Now;

            TimerScopeObject scopeObject = new TimerScopeObject(stName, startTime);
            context.ScopeObjects.Add(scopeObject.Identifier, scopeObject, Scope.Global); //global: test case scope isnt suitable because hyperlinking would be lost in report.
            s_timers.Add(stName, scopeObject);
            return startTime;
        }

        internal static void StopTimer(String stName, out DateTime dtStart, out DateTime dtEnd, out TimeSpan tsElapsed)
        {
            dtEnd = DateTime.Now;
            TimerScopeObject scopeObject;
            if (s_timers.TryGetValue(stName, out scopeObject))
            {
                dtStart = scopeObject.StartTime;
                tsElapsed = dtEnd - dtStart;
                scopeObject.Deactivate();
                s_timers.Remove(stName);
            }
            else
            {
                throw new InvalidOperationException(string.Format(Strings.Error_Timer0NotRunning, stName));
            }
        }
    }
}

/*
 * Holds the monitoring expressions of one online object, one per variable reference, with a flag
 * that records a change since the last rebuild. Adding replaces any expression with the same
 * VarRef. Removing sets the flag only if a key was actually removed. UpdateWatchList resets the
 * helper's private watch list cache. Only when the flag is set does it clear that list, refill it
 * from the dictionary and reset the flag.
 */
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    /// <summary>
    /// Observes the MonitoringExpressions of an OnlineApplication or OnlineDevice.
    /// </summary>
    internal class OnlineWatch
    {
        public object OnlineObject
        {
            get
            {
                return _onlineObject;
            }
        }

        #region Monitoring Expressions
        /// <summary>
        /// Keyed by VarRef, so a second expression for the same variable replaces the first instead
        /// of adding a duplicate.
        /// </summary>
        readonly Dictionary<object, IMonitoringExpression> _dictVarRefMonitoringExpression = new();
        private bool _isChanged;
        #endregion Monitoring Expressions

        private readonly object _onlineObject;

        public OnlineWatch(object onlineDevice)
        {
            _onlineObject = onlineDevice;
        }

        public void Clear()
        {
            _dictVarRefMonitoringExpression.Clear();
            _isChanged = false;
        }

        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
            if (_dictVarRefMonitoringExpression.ContainsKey(monexp.VarRef))
            {
                // The existing key is removed first because Dictionary.Add throws on a duplicate
                // key.
                _dictVarRefMonitoringExpression.Remove(monexp.VarRef);
            }
            _dictVarRefMonitoringExpression.Add(monexp.VarRef, monexp);
            _isChanged = true;
        }

        public void RemoveMonitoringExpression(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef)
        {
            if (_dictVarRefMonitoringExpression.Remove(varRef))
            {
                _isChanged = true;
            }
        }

        /// <summary>
        /// Returns true only when the watch list was rebuilt; false when the helper is null
        /// or nothing changed.
        /// </summary>
        public bool UpdateWatchList(object monitoringHelper)
        {
            // The early exit only skips an empty set with no pending change. Example: after the
            // last expression is removed, Count is 0 but _isChanged is true, so the call goes on
            // and clears the watch list to empty.
            if (monitoringHelper == null || (_dictVarRefMonitoringExpression.Count == 0 && !_isChanged))
            {
                return false;
            }
            var watchList = Reflection.GetPrivateFieldValue(monitoringHelper, "_watchList");
            // The cache is reset on every call that gets past the first check, even when the next
            // check returns false.
            Reflection.InvokeMethod(watchList, "ResetCache");
            if (!_isChanged)
            {
                return false;
            }
            Reflection.InvokeMethod(watchList, "Clear");
            foreach (var monexp in _dictVarRefMonitoringExpression.Values)
            {
                Reflection.InvokeMethod(watchList, "Add", monexp);
            }
            _isChanged = false;
            return true;
        }
    }
}

// Written for this build: the missing piece of 034's partial DeviceConfigEntry: the applications about to log in whose
// online module table (the host's module-key-to-variable table of the application) is there, kept so that their
// variables can be refreshed after the login.
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    public partial class DeviceConfigEntry
    {
        private readonly HashSet<Guid> _appGuidsToUpdate = new HashSet<Guid>();

        /// <summary>The applications kept by the logins seen so far.</summary>
        internal IEnumerable<Guid> AppGuidsToUpdate => _appGuidsToUpdate;

        /// <summary>
        /// Keeps the application of the login when the online manager's application collection (its non-public
        /// "Applications" member) holds a module table for it.
        /// </summary>
        private void AddAppGuidToUpdateList(OnlineCancelEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            object onlineManager = APEnvironment.OnlineMgr;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            object appCollection = onlineManager?.GetType().GetProperty("Applications", flags)?.GetValue(onlineManager)
                ?? onlineManager?.GetType().GetField("_applications", flags)?.GetValue(onlineManager);
            if (appCollection != null && GetModuleKeyToVarRef(appCollection, e) != null)
            {
                _appGuidsToUpdate.Add(e.ObjectGuid);
            }
        }
    }
}

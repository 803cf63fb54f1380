// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>Reads the log of the device of a logged-in application and the names of its components.</summary>
    internal class DeviceLogDataLoader
    {
        readonly Guid _appGuid;

        internal DeviceLogDataLoader(Guid appGuid)
        {
            _appGuid = appGuid;
        }

        /// <summary>The device's log entries; none when the application is not logged in.</summary>
        internal ILoggerEntries[] LoadLogEntries()
        {
            IOnlineDevice9 device = GetDevice();
            if (device == null)
                return new ILoggerEntries[0];
            return device.ReadLoggerEntries() ?? new ILoggerEntries[0];
        }

        /// <summary>Component id to name, for the ids of the list the device knows a name of.</summary>
        internal Hashtable LoadComponentNames(ArrayList componentIdList)
        {
            Hashtable names = new Hashtable();
            IOnlineDevice9 device = GetDevice();
            if (device == null)
                return names;
            foreach (uint cmpId in componentIdList)
            {
                string name = device.ReadComponentName(cmpId);
                if (name != null)
                    names[cmpId] = name;
            }
            return names;
        }

        IOnlineDevice9 GetDevice()
        {
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
            return app == null ? null : app.OnlineDevice as IOnlineDevice9;
        }
    }
}

// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Keeps the core dumps that are loaded, one per application; the last one loaded belongs to the active
    /// application. (The commands that load and close a dump are not in the part; this holds what its code calls.)
    /// </summary>
    internal static class CoreDumpCommandHelper
    {
        static readonly LDictionary<Guid, CoreDumpReader> s_loadedDumps = new LDictionary<Guid, CoreDumpReader>();

        /// <summary>The application of the core dump loaded last, Guid.Empty when none is loaded.</summary>
        internal static Guid ActiveAppObjectGuid { get; private set; }

        internal static bool CoreDumpIsLoaded(Guid appGuid)
        {
            lock (s_loadedDumps)
                return s_loadedDumps.ContainsKey(appGuid);
        }

        /// <summary>
        /// Loads the dump for the application (throws when it does not fit the application's compile state) and
        /// makes the application the active one. From now on a device update closes it (CoreDumpEventHandler).
        /// </summary>
        internal static CoreDumpReader LoadCoreDump(Guid appGuid, string filePath)
        {
            RuntimeHelpers.RunClassConstructor(typeof(CoreDumpEventHandler).TypeHandle);
            CoreDumpReader reader = new CoreDumpReader(filePath, appGuid);
            try
            {
                reader.LoadAllSections();
            }
            catch
            {
                reader.Close();
                throw;
            }
            lock (s_loadedDumps)
            {
                CoreDumpReader previous;
                if (s_loadedDumps.TryGetValue(appGuid, out previous))
                    previous.Close();
                s_loadedDumps[appGuid] = reader;
                ActiveAppObjectGuid = appGuid;
            }
            return reader;
        }

        /// <summary>
        /// The runtime system version of the controller the application is logged in on (its online device tells it);
        /// 0.0.0.0 when the application is not logged in or its device does not tell it.
        /// </summary>
        internal static Version GetRuntimeVersion(Guid appGuid)
        {
            IOnlineDevice17 device = APEnvironment.OnlineMgr.GetApplication(appGuid)?.OnlineDevice as IOnlineDevice17;
            return device?.RuntimeSystemVersion ?? new Version(0, 0, 0, 0);
        }

        /// <summary>Closes the core dump of the active application.</summary>
        internal static void CloseCoreDump()
        {
            lock (s_loadedDumps)
            {
                CoreDumpReader reader;
                if (!s_loadedDumps.TryGetValue(ActiveAppObjectGuid, out reader))
                    return;
                reader.Close();
                s_loadedDumps.Remove(ActiveAppObjectGuid);
                ActiveAppObjectGuid = Guid.Empty;
            }
        }
    }
}

/*
 * Lazily creates one factory that, on construction, loads every plug-in type registered for
 * IShellCmdService. Each instance is mapped by its ServiceName so callers can look a service up by
 * name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    [TypeGuid("{D4B5D38A-8CA0-4EF9-9A0B-C5CB8BB2B565}")]
    class PlcShellCmdServiceFactory
    {
        private static PlcShellCmdServiceFactory _instance = null;
        public static PlcShellCmdServiceFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlcShellCmdServiceFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Static, so the map is shared by every instance and by direct calls to Initialize.
        /// Running Initialize again adds only names not yet present, and a duplicate name keeps the
        /// first service found.
        /// </summary>
        private static readonly Dictionary<string, IShellCmdService> _shellCmdServiceMap = new Dictionary<string, IShellCmdService>();

        public PlcShellCmdServiceFactory() { Initialize(); }
        public static void Initialize()
        {
            var shellCmdServTypes = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IShellCmdService).FullName, null);
            foreach (Guid typeGuid in shellCmdServTypes)
            {
                var shellCmdServ = ComponentManager.Singleton.CreateInstance<IShellCmdService>(typeGuid);
                if (shellCmdServ == null) { continue; }

                if (!_shellCmdServiceMap.ContainsKey(shellCmdServ.ServiceName))
                { _shellCmdServiceMap.Add(shellCmdServ.ServiceName, shellCmdServ); }
            }
        }

        /// <summary>
        /// Returns null when no service is registered under the name; a null name makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        public IShellCmdService GetShellCmdService(string shellCmd)
        {
            IShellCmdService shellCmdService = null;
            _shellCmdServiceMap.TryGetValue(shellCmd, out shellCmdService);
            return shellCmdService;
        }
    }
}

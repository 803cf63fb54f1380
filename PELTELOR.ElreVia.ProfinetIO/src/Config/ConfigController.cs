// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the configurations of the open projects).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The PROFINET configurations of the open projects: one for each controller device (a device with a connector of
    /// module type <see cref="ProfinetModuleTypes.Controller"/>), read from the project tree each time it is asked for.
    /// </summary>
    internal class ConfigController
    {
        readonly ConfigManager _configManager = new ConfigManager();
        EventHandler _pnConfigReloaded;

        /// <summary>
        /// Raised when an object of an open project was changed (the configurations are read anew each time they are asked
        /// for): the pages showing a configuration reload.
        /// </summary>
        public event EventHandler PNConfigReloaded
        {
            add
            {
                if (_pnConfigReloaded == null)
                    APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
                _pnConfigReloaded += value;
            }
            remove
            {
                _pnConfigReloaded -= value;
                if (_pnConfigReloaded == null)
                    APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            }
        }

        int _nPageWrites;

        /// <summary>
        /// Runs a write of a page's own edit (a port's neighbour chosen): the pages are not reloaded in its midst, since
        /// the page is still in the edit it shows (choosing a station selects the station's first port, whose write
        /// would reload the page while the station's change is still running, and the reload's lists reset the choice).
        /// </summary>
        internal void WriteFromPage(Action write)
        {
            _nPageWrites++;
            try
            {
                write();
            }
            finally
            {
                _nPageWrites--;
            }
        }

        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (_nPageWrites == 0)
                _pnConfigReloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Loads and writes the configuration of controllers and devices.</summary>
        public ConfigManager ConfigManager
        {
            get { return _configManager; }
        }

        /// <summary>The configurations by the object guid of their controller device.</summary>
        public Dictionary<Guid, PNIOConfig> PNConfigs
        {
            get
            {
                var configs = new Dictionary<Guid, PNIOConfig>();
                IEngine engine = SystemInstances.EngineOrNull;
                if (engine == null)
                    return configs;
                foreach (IProject project in engine.Projects.Projects)
                {
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                        if (mo.Object is IDeviceObject device && FindConnector(device, ProfinetModuleTypes.Controller) != null)
                            configs[guid] = PNIOConfig.Read(project.Handle, mo, device);
                    }
                }
                return configs;
            }
        }

        /// <summary>The configuration of the controller <paramref name="deviceGuid"/>, or of the controller above that device; null for none.</summary>
        public PNIOConfig FindPNConfigByDevice(int projectHandle, Guid deviceGuid)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            Guid guid = deviceGuid;
            while (guid != Guid.Empty && objectMgr.ExistsObject(projectHandle, guid))
            {
                IMetaObject mo = objectMgr.GetObjectToRead(projectHandle, guid);
                if (mo.Object is IDeviceObject device && FindConnector(device, ProfinetModuleTypes.Controller) != null)
                    return PNIOConfig.Read(projectHandle, mo, device);
                guid = mo.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>The first connector of the device with the module type, or null.</summary>
        internal static IConnector FindConnector(IDeviceObject device, int moduleType)
        {
            if (device.Connectors == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == moduleType)
                    return connector;
            }
            return null;
        }
    }
}

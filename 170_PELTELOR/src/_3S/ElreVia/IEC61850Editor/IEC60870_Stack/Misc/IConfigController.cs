/*
 * Tracks devices that act as IEC 61850 servers. ConfigController fetches the device manager from
 * the component instance factory and passes CheckIsServer to CreateDeviceBuffer. If the manager is
 * not yet registered when the controller is built, it subscribes to SystemInstanceCreated,
 * initializes on the first event that finds the manager, then unsubscribes. The first controller
 * constructed is kept for GetInstance.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    /// <summary>
    /// The controller for the server device configurations.
    /// </summary>
    public interface IConfigController
    {
        /// <summary>
        /// The device manager.
        /// </summary>
        IDeviceManager DeviceManager { get; }
        IDeviceManagerBuffer ServerGuids { get; set; }
    }

    [TypeGuid("{DC352F5C-79DE-4B27-AD7F-46C46981656E}")]
    [SystemInterface("ELREVIA3x_IEC6150Editor.IEC60870_Stack.Misc.IConfigController")]
    public class ConfigController : IConfigController
    {
        /// <summary>
        /// Set by the first constructor call only; later instances do not replace it.
        /// </summary>
        static ConfigController systemInstance = null;
        /// <summary>
        /// Guid of this module.
        /// </summary>
        public static readonly Guid TypeGuid = new Guid("{DC352F5C-79DE-4B27-AD7F-46C46981656E}");
        /// <summary>
        /// Guards Init so that the event path cannot run it a second time.
        /// </summary>
        bool _bInitialized = false;
        private IDeviceManager deviceManager;
        IDeviceManagerBuffer serverGuids;
       
        public ConfigController()
        {
            if (systemInstance == null) systemInstance = this;
            if (this.CheckForSystemInstances())
            {
                this._bInitialized = true;
                this.Init();
            }
            else
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated +=
                    new EventHandler(OnSystemInstanceCreated);
        }

        internal static ConfigController GetInstance()
        {
            return systemInstance;
        }

        private void Init()
        {
            this.deviceManager = (IDeviceManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceManager).FullName);
            // ServerGuids can later be replaced through its setter.
            this.serverGuids = this.deviceManager.CreateDeviceBuffer(this.CheckIsServer);
        }

        public IDeviceManager DeviceManager { get { return this.deviceManager; } }
        public IDeviceManagerBuffer ServerGuids { get { return this.serverGuids; } set { this.serverGuids = value; } }

        private bool CheckForSystemInstances()
        {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IDeviceManager).FullName);
        }

        /// <summary>
        /// True when the device has at least one child-role connector of type
        /// ModuleTypeIds.IEC61850SERVER.
        /// </summary>
        private bool CheckIsServer(IDeviceManagerInfo deviceInfo)
        {
            if (deviceInfo.FindConnectors(ModuleTypeIds.IEC61850SERVER, ConnectorRole.Child).Count > 0)
                return true;
            return false;
        }

        void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (this.CheckForSystemInstances())
            {
                if (!this._bInitialized)
                {
                    this.Init();
                    this._bInitialized = true;
                }
                // Removing a newly built delegate works because delegates compare equal by target
                // and method. Events that arrive before the manager appears leave the handler
                // attached.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -=
                    new EventHandler(OnSystemInstanceCreated);
            }
        }
    }
}

// Stand-in of the host (IDE core) type ETCNotification: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The EtherCAT fieldbus plug-in's reactions to changes of the device tree (modules plugged into couplers, ...).</summary>
    public class ETCNotification
    {
        readonly uint _uiSlotPdoIncrement;

        static readonly Lazy<IDeviceManagerBuffer> s_masterBuffer = new Lazy<IDeviceManagerBuffer>(() => CreateBuffer(64, ConnectorRole.Parent));
        static readonly Lazy<IDeviceManagerBuffer> s_slaveBuffer = new Lazy<IDeviceManagerBuffer>(() => CreateBuffer(65, ConnectorRole.Child));

        /// <summary>The devices that are EtherCAT masters (a parent connector of module type 64); null without a device manager.</summary>
        public static IDeviceManagerBuffer MasterBuffer
        {
            get { return s_masterBuffer.Value; }
        }

        /// <summary>The devices that are EtherCAT slaves (a child connector of module type 65); null without a device manager.</summary>
        public static IDeviceManagerBuffer SlaveBuffer
        {
            get { return s_slaveBuffer.Value; }
        }

        /// <summary>
        /// Brings the pages and process data of a modular slave (and its modules) up to date after its slots changed. The
        /// stand-in keeps no process data of its own for the modules (the plug-in's pages read the device's parameters), so
        /// there is nothing to bring up to date.
        /// </summary>
        public static void UpdateModularDeviceData(IDeviceObject device, bool bUpdatePdos, bool bUpdatePages, bool bUpdateSdos, bool bUpdateIdns)
        {
        }

        static IDeviceManagerBuffer CreateBuffer(int nModuleType, ConnectorRole role)
        {
            IDeviceManager deviceManager = ComponentManager.Singleton.TryGetSystemInstance<IDeviceManager>();
            return deviceManager?.CreateDeviceBuffer(info => info.IsDevice && info.FindConnectors(nModuleType, role).Count > 0);
        }

        /// <param name="uiSlotPdoIncrement">How far the process-data indexes of a module move from one slot to the next.</param>
        public ETCNotification(uint uiSlotPdoIncrement)
        {
            _uiSlotPdoIncrement = uiSlotPdoIncrement;
        }

        /// <summary>
        /// Works out the process data of the modules of the coupler: each object's index in the
        /// coupler is its module's index moved by the slot; the exclude lists stay as the modules
        /// give them.
        /// </summary>
        public void CalcModularProcessData(IDeviceObject couplerdevice, Dictionary<uint, ModularProcessDataObject> dictNewPDOItems)
        {
            foreach (ModularProcessDataObject pdo in dictNewPDOItems.Values)
                pdo.uiIndex = pdo.uiIndexWithoutSlot + (uint)pdo.Slot * _uiSlotPdoIncrement;
        }
    }
}

// Written for this build: the model of the ALDARIO base plug-in's "add device" step (part 091), from its callers.
using System;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.Commands.AddDevice
{
    /// <summary>The chosen configuration of one type selection (device or operator).</summary>
    public class ConfigIdSelection
    {
        /// <summary>The chosen config id (0: none).</summary>
        public int SelectedConfigID { get; set; }
    }

    /// <summary>
    /// Adds a parameterizable ALDARIO device of the chosen device and operator configurations to a project (through the
    /// object and device tree helper of part 086), offline by default, under a new name the helper proposes.
    /// </summary>
    public class AddDeviceViewModel
    {
        public ConfigIdSelection DeviceTypeSelection { get; } = new ConfigIdSelection();

        public ConfigIdSelection OperatorTypeSelection { get; } = new ConfigIdSelection();

        public bool Online { get; set; }

        public bool OpenEditorAfterAddingDevice { get; set; }

        /// <summary>Node address of the new device (0 by default).</summary>
        public ushort NodeAddress { get; set; }

        /// <summary>Adds the device; returns its device reference, or -1 when no device configuration is chosen or adding failed.</summary>
        public int AddDeviceToProject(int projectHandle)
        {
            int deviceCfgId = DeviceTypeSelection.SelectedConfigID;
            if (deviceCfgId <= 0)
                return -1;
            try
            {
                string name = ObjectAndDeviceTreeHelper.GetNewDeviceName(projectHandle, deviceCfgId, Online, NodeAddress);
                return ObjectAndDeviceTreeHelper.AddNewParameterizableDevice(projectHandle, deviceCfgId, OperatorTypeSelection.SelectedConfigID, name, Online,
                    NodeAddress, ALDARIO.Combivis.Utilities.ALDARIOCommProtocol.UDP, string.Empty, string.Empty, 0, OpenEditorAfterAddingDevice);
            }
            catch (InvalidOperationException)
            {
                return -1;
            }
        }
    }
}

// Missing vendor code (ALDARIO.ParameterModel.ViewModel), written for part 086: a device configuration of the parameter model.
using System.Collections.Generic;
using ALDARIO.ParameterModel.ViewModel.Wizards;

namespace ALDARIO.ParameterModel.ViewModel
{
    /// <summary>A device configuration (a device type in one firmware version) of the parameter descriptions.</summary>
    public interface IXML_DeviceViewModel
    {
        int ConfigID { get; }

        string TypeName { get; }

        /// <summary>The address of the parameter that tells the services of the device (0 or less: none).</summary>
        short OfflineDefinition { get; }

        /// <summary>The address of the parameter that tells the CANopen mode of the device (0 or less: none).</summary>
        short OnlineDefinition { get; }

        IList<IXML_WizardViewModel> Wizards { get; }
    }
}

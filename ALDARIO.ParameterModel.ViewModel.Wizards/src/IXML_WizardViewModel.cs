// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Wizards), written for part 086: a wizard of a device configuration.
using System;

namespace ALDARIO.ParameterModel.ViewModel.Wizards
{
    /// <summary>A wizard that the parameter description names for a device configuration: the type guid of its plug-in.</summary>
    public interface IXML_WizardViewModel
    {
        string Name { get; }

        Guid GUID { get; }
    }
}

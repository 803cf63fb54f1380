// Missing vendor code (ALDARIO.ParameterModel.ViewModel), written for parts 086 and 091: a device configuration of the parameter model.
using System.Collections.Generic;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.Wizards;

namespace ALDARIO.ParameterModel.ViewModel
{
    /// <summary>One device configuration (config id) of the loaded parameter descriptions.</summary>
    public interface IXML_DeviceViewModel
    {
        int ConfigID { get; }

        string TypeName { get; }

        short OfflineDefinition { get; }

        short OnlineDefinition { get; }

        IList<IXML_WizardViewModel> Wizards { get; }

        // What part 091 (parameter lists) reads.

        /// <summary>The parameters of the configuration, by address.</summary>
        IList<IXML_ParameterViewModel> Parameters { get; }

        /// <summary>The parameter groups (the complete list is built group by group).</summary>
        IList<IXML_ParameterGroupViewModel> ParameterGroups { get; }

        /// <summary>The parameters a complete list starts with (written before the others).</summary>
        IList<IXML_InitParameterViewModel> InitParas { get; }

        /// <summary>The parameter at this address; a dummy (IsDummy) where the configuration has none.</summary>
        IXML_ParameterViewModel GetParameter(int address);

        /// <summary>Number of the highest parameter set (0: the device has no sets).</summary>
        int MaxSet { get; }

        /// <summary>The configuration is an operator (its parameters are operator parameters).</summary>
        bool IsOperator { get; }

        /// <summary>Address of the set pointer parameter (indirect set addressing), 0 without one.</summary>
        int SetPointerAddress { get; }

        int PasswordAddress { get; }

        int StartProgramAddress { get; }

        int StartProgram { get; }

        int SaveParameterAddress { get; }

        int SaveParameter { get; }
    }

    /// <summary>A group of parameters of a device configuration.</summary>
    public interface IXML_ParameterGroupViewModel
    {
        string Name { get; }

        bool IsWizardGroup { get; }

        IList<IXML_ParameterViewModel> Parameters { get; }
    }

    /// <summary>A parameter a complete list starts with.</summary>
    public interface IXML_InitParameterViewModel
    {
        IXML_ParameterBaseViewModel Parameter { get; }
    }
}

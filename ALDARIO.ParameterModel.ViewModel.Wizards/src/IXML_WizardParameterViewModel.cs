// Missing vendor code (ALDARIO.ParameterModel.ViewModel.Wizards), written for part 149: a parameter of a wizard.
namespace ALDARIO.ParameterModel.ViewModel.Wizards
{
    /// <summary>
    /// A parameter that a wizard of the parameter descriptions names; no part of this build calls
    /// a member of it.
    /// </summary>
    public interface IXML_WizardParameterViewModel
    {
    }
}

using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// A parameter importer for the ECAT-LC model.
    /// </summary>
    internal interface IECATLCImporter
    {
        /// <summary>
        /// Imports the specified ECAT-LC model to the setings.
        /// </summary>
        /// <param name="aX5LCWizardViewModel"></param>
        bool Import(IWizardViewModel aX5LCWizardViewModel);
    }
}

using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// An interface of the ECAT-LC parameter set exporter.
    /// </summary>
    internal interface IECATLCExporter
    {
        /// <summary>
        /// Exports the specified ECAT-LC model into a file.
        /// </summary>
        /// <param name="aX5LCWizardViewModel"></param>
        void Export(IWizardViewModel aX5LCWizardViewModel);
    }
}

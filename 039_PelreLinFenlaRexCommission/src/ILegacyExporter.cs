/*
 * Declares export of a commission data model, returning a success flag.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Commission.LCWizard;

namespace PelreLin.FenlaRex.Commission
{
    internal interface ILegacyExporter
    {
        bool Export(ICommissionDataModel dataModel);
    }
}

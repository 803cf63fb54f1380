/*
 * Declares import for a data model, returning success and the read parameters through an out list.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PelreLin.FenlaRex.Commission.LCWizard;

namespace PelreLin.FenlaRex.Commission
{
    internal interface ILegacyImporter
    {
        bool Import(ICommissionDataModel dataModel, out IList<ICommissionParameter> parameters);
    }
}

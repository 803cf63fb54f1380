/*
 * Shared row contract for the overview: read-only name and address, plus an editable optional
 * flag, identification settings and a decimal alias.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces
{
    public interface IOverviewData
    {
        string Name { get; }
        string Address { get; }
        bool Optional { get; set; }
        bool EnableIdentification { get; set; }
        Identifications Identification { get; set; }
        decimal Alias { get; set; }
    }
}

using System;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport
{
  /// <summary>
  /// Contract for an exporter that writes a DS301 device description for one device from a PDO
  /// configuration.
  /// </summary>
  public interface IDS301DeviceDescriptionExporter
  {
    /// <summary>
    /// Returns whether the export succeeded; the device reference selects the device the PDO
    /// configuration belongs to.
    /// </summary>
    bool Export(UInt16 deviceReference, IDS301PDOConfiguration pdoConfig);

    /// <summary>
    /// gets/sets the address offset used to calculate an adjusted address for the pdo mapping (useful for simulation)
    /// </summary>
    UInt16 AddressOffset { get; set; }
  }
}

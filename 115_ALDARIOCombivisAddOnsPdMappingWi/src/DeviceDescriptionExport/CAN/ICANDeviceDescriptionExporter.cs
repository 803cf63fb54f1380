/*
 * Declares what a CAN device description exporter offers: on top of the general DS301 export
 * contract it exposes one read-only options object. The options filter invisible and supervisor
 * parameters, pick a product code mode, carry user-defined and default identity values, and derive
 * a default file name and identity values from the device and operator configuration IDs.
 */
using System;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.CAN
{
  /// <summary>
  /// Each member has an explicit integer value, so a stored or compared number keeps its meaning if
  /// the members are reordered.
  /// </summary>
  public enum CAN_ODMode
  {
    [System.ComponentModel.Description("EDS_ProductCodeMode_UserDefined")]
    UserDefined = 0,
    [System.ComponentModel.Description("EDS_ProductCodeMode_Old_F5")]
    Old_F5 = 1,
    [System.ComponentModel.Description("EDS_ProductCodeMode_Default")]
    Default = 2
  }

  public interface ICANDeviceDescriptionExporter : IDS301DeviceDescriptionExporter
  {
    ICANExportOptions CANExportOptions { get;  }
  }

  public interface ICANExportOptions
  {
    bool ExportInvisibleParameters { get; set; }

    bool ExportSupervisorParameters { get; set; }

    string GetDefaultExportFileName(Int32 deviceCfgID, Int32 operatorCfgID);

    /// <summary>
    /// Both results come back through out parameters rather than a return value.
    /// </summary>
    void GetIdentityValues(Int32 deviceCfgID, Int32 operatorCfgID, out UInt32 productCode, out Int32 revisionNumber);

    CAN_ODMode ODMode { get; set; }

    Boolean OnlyVARSupported { get; set; }

    UInt32 UserDefinedProductCode { get; set; }

    Int32 UserDefinedRevisionNo { get; set; }

    /// <summary>
    /// Gets/Sets the value that indicates whether to take the operator configuration ID into account when exporting
    /// the revision number or not(default: true).
    /// </summary>
    Boolean ConsiderOperatorConfigIDForRevisionNumber { get; set; }

    UInt32 DefaultProductCode { get; set; }
  }
}

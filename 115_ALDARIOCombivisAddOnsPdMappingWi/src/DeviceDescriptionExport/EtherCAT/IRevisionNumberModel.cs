/*
 * Groups the device and operator configuration IDs, an operator-ID flag and a safety module ID
 * with a settable revision Value.
 */
using System;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.EtherCAT
{
  public interface IRevisionNumberModel
  {
    Int32 DeviceConfigId { get; set; }

    Int32 OperatorConfigId { get; set; }

    Boolean ConsiderOperatorConfigId { get; set; }

    Int16 SafetyModuleId { get; set; }

    Int32 Value { get; set; }
  }
}

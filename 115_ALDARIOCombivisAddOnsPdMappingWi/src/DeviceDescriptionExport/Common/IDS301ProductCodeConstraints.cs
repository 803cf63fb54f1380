/*
 * Groups a customer product-code range, a default code and a read-only validity flag. Int64 bounds
 * can hold any UInt32 code.
 */
using System;

namespace ALDARIO.Combivis.AddOns.PdMappingWizard.DeviceDescriptionExport.Common
{
  public interface IDS301ProductCodeConstraints
  {
    Boolean ConstraintsValid { get; }

    Int64 CustomerRangeMax { get; set; }

    Int64 CustomerRangeMin { get; set; }

    Int64 DefaultProductCode { get; set; }
  }
}

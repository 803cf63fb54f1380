/*
 * Flattens the OEM wizard's PLC category tree and uses it to filter device descriptions. The
 * allowed set is every PLC id listed anywhere in the tree, and a description passes only if
 * Devicer reports its type as a PLC type and its id is in that set.
 */
namespace CodeBase.Customization.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;

	using CodeBase.Customization.Serializable;
	using CodeObject;

	using PELTELOR.ElreVia.DeviceObject;

	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1649:File name must match first type name", Justification = "One file by class")]
	public static class OemWizardHelper
	{
		public static IEnumerable<OemWizardPLC> GetWizardPlcs()
		{
			// A category whose subcategory list is null is skipped, so it contributes no PLCs.
			return from plcCategory in Oem.Wizard.PLCCategories
				   where plcCategory.PLCSubCategories != null
				   from plcSubcategories in plcCategory.PLCSubCategories
				   from plc in plcSubcategories.PLCs
				   select plc;
		}

		public static IEnumerable<string> GetWizardPlcIds()
		{
			return GetWizardPlcs().Select(plc => plc.Id);
		}

		public static IEnumerable<IDeviceDescription> GetAllowedPlcs(IEnumerable<IDeviceDescription> deviceDescriptions)
		{
			// The ids go into a hash set when this method is called, so each description then
			// costs one lookup, and duplicate ids collapse.
			var allowedPlcs = GetWizardPlcIds().ToHashSet();

			return from devDesc in deviceDescriptions
				   let identification = devDesc.DeviceIdentification
				   where Devicer.IsPlcType(identification.Type)
				   && allowedPlcs.Contains(identification.Id)
				   select devDesc;
		}
	}
}

/*
 * Finds the RTS entries that apply to a device id in the OEM wizard's PLC list. Only PLCs with a
 * non-null RuntimeSystems list count. A PLC is chosen when any of its entries has that id,
 * compared ignoring case. The public lookups filter or project the chosen PLCs' entries.
 */
namespace CodeBase.Customization.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using CodeBase.Customization.Serializable;
	using NetExtensions;

	using PELTELOR.ElreVia.DeviceObject;

    public static class WizardRtsHelper
    {
        public static IEnumerable<OemWizardPLC> GetAllPlcWithRts()
        {
            return OemWizardHelper.GetWizardPlcs().Where(plc => plc.RuntimeSystems != null);
        }

		public static IEnumerable<RTS> GetRtsByValue(string deviceId, string rtsValue)
        { 
            return GetRtsAllowed(deviceId).Where(rts => rts.Value.Equals(rtsValue, StringComparison.OrdinalIgnoreCase));
        }

		public static IEnumerable<RTS> GetRtsDefinedById(string deviceId, string deviceVersion)
		{
			// GetRtsAllowed yields every entry of a chosen PLC, so a PLC listing ids A and B is
			// picked for A yet also yields B; checking the id again drops B before SemVer tests
			// the version range.
			return GetRtsAllowed(deviceId)
					.Where(rts => rts.Id.Equals(deviceId, StringComparison.OrdinalIgnoreCase))
					.Where(rts => SemVer.Satisfies(deviceVersion, rts.Version));
		}

		public static IEnumerable<string> GetRtsValues(string deviceId)
        {
            return GetRtsAllowed(deviceId).Select(rts => rts.Value);
        }

        public static IEnumerable<RTS> GetRtsAllowed(string deviceId)
        {
            return from plc in GetAllPlcWithRts().Where(plc => HasRtsSpecifiedById(plc, deviceId))
                   from rts in plc.RuntimeSystems
                   select rts;
        }

        public static bool HasRtsSpecifiedById(OemWizardPLC plc, string deviceId)
        {
            return plc.RuntimeSystems.Any(r => r.Id.Equals(deviceId, StringComparison.OrdinalIgnoreCase));
        }
    }
}

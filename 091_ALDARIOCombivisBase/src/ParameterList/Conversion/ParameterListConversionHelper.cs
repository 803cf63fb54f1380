/*
 * Static helpers that classify parameter-list entries by addressing mode, compute recommended
 * CANopen or set-addressing conversions, and create the converter for a chosen mode. The
 * classifiers read only UseCANopenMode, SetCode and the parameter's CANopen type, and each returns
 * false for entries that aren't default entries. A recommendation pairs an entry's current
 * settings with the defaults from DeviceCommSettingsHelper. Recommendations are produced only for
 * entries on devices that OnlineStatusMonitor knows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.Combivis.Base.DeviceCommSettings;
using ALDARIO.Combivis.Base.OnlineStatus;
using ALDARIO.Combivis.Base.ParameterList.Conversion.Converters;
using ALDARIO.Combivis.Base.ParameterList.Entries;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    public class ParameterListConversionHelper
    {
        /// <summary>
        /// Throws InvalidOperationException for entries that aren't default entries. The current
        /// settings are rebuilt from the entry's SetCode, SubIndex and CANopen flag, and PositionID
        /// ties the result back to the entry.
        /// </summary>
        public static ParameterListEntryConversionRecommendation GetRecommendedConversion(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry == null)
            {
                throw new InvalidOperationException("entry musst be of type DefaultParameterListEntry!");
            }
            ExplicitServiceSettings currentSettings = new ExplicitServiceSettings(defaultEntry.SetCode, defaultEntry.SubIndex, defaultEntry.UseCANopenMode);
            IExplicitServiceSettings recommendedSettings = DeviceCommSettingsHelper.ServiceHelper.GetDefaultExplicitServiceSettings(defaultEntry.ListParameter);
            return new ParameterListEntryConversionRecommendation(currentSettings, recommendedSettings, entry.PositionID);
        }

        /// <summary>
        /// Entries are tested and converted lazily, only while the result is enumerated.
        /// Non-default entries are filtered out first, so GetRecommendedConversion cannot throw
        /// here.
        /// </summary>
        public static IEnumerable<ParameterListEntryConversionRecommendation> GetRecommendedConversions(List<IParameterListEntry> entries)
        {
            foreach (IParameterListEntry item in from p in entries
                                                 where IsConversionRecommended(p)
                                                 select p)
            {
                yield return GetRecommendedConversion(item);
            }
        }

        public static bool IsConversionRecommended(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            // A negative device reference is rejected before it is cast to ushort.
            if (defaultEntry == null || entry.DeviceReference < 0)
            {
                return false;
            }
            // Devices without status info in the online monitor get no recommendation.
            if (OnlineStatusMonitor.SINGLETON.GetDeviceStatusInfo((ushort)entry.DeviceReference) == null)
            {
                return false;
            }
            IExplicitServiceSettings recommendedSettings = DeviceCommSettingsHelper.ServiceHelper.GetDefaultExplicitServiceSettings(defaultEntry.ListParameter);
            // Only the CANopen flag is compared, and it is compared against the list parameter's
            // flag rather than the entry's. A different SetCode or SubIndex alone never triggers a
            // recommendation.
            if (recommendedSettings.UseCANopenMode == defaultEntry.ListParameter.UseCANopenMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The three set-addressing predicates split non-CANopen entries by SetCode: 512 is
        /// indirect, 256 is active and up to 255 is direct. Other values, such as 300 or 513, match
        /// none of them.
        /// </summary>
        public static bool IsIndirectAdressedParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && !defaultEntry.UseCANopenMode && defaultEntry.SetCode == 512)
            {
                return true;
            }
            return false;
        }

        public static bool IsActiveAdressedParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && !defaultEntry.UseCANopenMode && defaultEntry.SetCode == 256)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// SetCode 0 counts as direct here, whereas the CANopen-to-indirect converter reports 0 as
        /// an invalid set.
        /// </summary>
        public static bool IsDirectAdressedParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && !defaultEntry.UseCANopenMode && defaultEntry.SetCode <= 255)
            {
                return true;
            }
            return false;
        }

        public static bool IsCANopenAdressedParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && defaultEntry.UseCANopenMode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches only CANopen-addressed entries whose parameter has CANopen type VAR.
        /// </summary>
        public static bool IsCANopenAdressedVARParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && defaultEntry.UseCANopenMode && defaultEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the entry is indirect (SetCode 512, not CANopen) and its parameter is a
        /// set-programmable VAR.
        /// </summary>
        public static bool IsIndirectAddressedSetProgrammableVAR(IParameterListEntry entry)
        {
            if (!IsIndirectAdressedParameter(entry))
            {
                return false;
            }
            if (!IsSetProgrammableVAR(entry))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks at the parameter definition only; the entry's addressing mode plays no part.
        /// </summary>
        public static bool IsSetProgrammableVAR(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && defaultEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR && defaultEntry.ListParameter.XML_Parameter.IsSetProgrammable)
            {
                return true;
            }
            return false;
        }

        public static bool IsARRAYorSTRUCTParameter(IParameterListEntry entry)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null && (defaultEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.ARRAY || defaultEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.STRUCT))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The three GetAll methods return deferred LINQ queries, so the source is read again on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<IParameterListEntry> GetAllIndirectParameters(IEnumerable<IParameterListEntry> parameters)
        {
            return parameters.Where(IsIndirectAdressedParameter);
        }

        public static IEnumerable<IParameterListEntry> GetAllDirectParameters(IEnumerable<IParameterListEntry> parameters)
        {
            return parameters.Where(IsDirectAdressedParameter);
        }

        public static IEnumerable<IParameterListEntry> GetAllCANopenParameters(IEnumerable<IParameterListEntry> parameters)
        {
            return parameters.Where(IsCANopenAdressedParameter);
        }

        /// <summary>
        /// Resolves the device's configuration id, loads its device view model and checks the
        /// parameter at its SetPointerAddress. A dummy parameter there means the device has no set
        /// pointer.
        /// </summary>
        public static bool DeviceHasSetPointer(ushort deviceRef)
        {
            int cfgId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceRef, -1);
            ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel setPointerAddress = ParameterModelUtilities.GetDeviceInfo(cfgId);
            if (setPointerAddress.GetParameter(setPointerAddress.SetPointerAddress).IsDummy)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns each device reference of a default entry once, in first-seen order, and Contains
        /// makes this a linear scan per entry. In the default unchecked context a negative
        /// reference wraps on the ushort cast, so -1 becomes 65535.
        /// </summary>
        public static List<ushort> GetReferencedDevices(IEnumerable<IParameterListEntry> parameters)
        {
            List<ushort> deviceRefs = new List<ushort>();
            foreach (IDefaultParameterListEntry entry in parameters.OfType<IDefaultParameterListEntry>())
            {
                if (!deviceRefs.Contains((ushort)entry.DeviceReference))
                {
                    deviceRefs.Add((ushort)entry.DeviceReference);
                }
            }
            return deviceRefs;
        }

        /// <summary>
        /// Maps each of the six modes to its converter class; any other Mode value throws
        /// ArgumentException.
        /// </summary>
        public static ParameterListConverterBase CreateParameterListConverter(ParameterListConversionSettings settings)
        {
            switch (settings.Mode)
            {
                case ParameterListConversionMode.Indirect_to_Direct:
                    return new ParameterListConverter_IndirectToDirect(settings);
                case ParameterListConversionMode.Indirect_to_CANopen:
                    return new ParameterListConverter_IndirectToCANopen(settings);
                case ParameterListConversionMode.Direct_to_Indirect:
                    return new ParameterListConverter_DirectToIndirect(settings);
                case ParameterListConversionMode.Direct_to_CANopen:
                    return new ParameterListConverter_DirectToCANopen(settings);
                case ParameterListConversionMode.CANopen_to_Direct:
                    return new ParameterListConverter_CANopenToDirect(settings);
                case ParameterListConversionMode.CANopen_to_Indirect:
                    return new ParameterListConverter_CANopenToIndirect(settings);
                default:
                    throw new ArgumentException("Invalid conversion mode: " + settings.Mode.ToString());
            }
        }
    }
}

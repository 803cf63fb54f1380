// Missing code of part 029 (written for this build, compiled into 029): makes the further values the extended scan dialog adds to
// a device (alias, enable alias, new alias, enable write, write result, comparison result), each in its column of the dialog.
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public static class DeviceScanAdditionalParametersHelper
    {
        static DeviceScanAdditionalParametersEx Create(string stColumnName, string stValue, bool bEditable)
        {
            DefaultTreeTableModelEx.TryGetColumnIndex(stColumnName, out int nColumnIndex);
            return new DeviceScanAdditionalParametersEx
            {
                stColumnName = stColumnName,
                nColumnIndex = nColumnIndex,
                stValue = stValue,
                bEditable = bEditable,
            };
        }

        /// <summary>The alias of a configured device (editable while alias addressing is on).</summary>
        public static DeviceScanAdditionalParametersEx CreateAliasAddress(string stAlias, bool bEnabled)
        {
            DeviceScanAdditionalParametersEx parameter = Create(Resource.ALIASADDRESS, stAlias, bEnabled);
            parameter.lParameterID = Constants.ETC_STATION_ALIAS;
            parameter.wLen = 2;
            return parameter;
        }

        /// <summary>Whether alias addressing of a configured device is on (a check box).</summary>
        public static DeviceScanAdditionalParametersEx CreateEnableAliasAddress(bool bEnabled)
        {
            return Create(Resource.ENABLEALIASADDRESS, bEnabled.ToString(CultureInfo.InvariantCulture), true);
        }

        /// <summary>The alias to write to a scanned slave (editable once writing is enabled).</summary>
        public static DeviceScanAdditionalParametersEx CreateNewAlias(string stAlias)
        {
            return Create(Resource.ALIASADDRESS_NEW, stAlias, false);
        }

        /// <summary>Whether the new alias is written to a scanned slave (a check box, off; editable for a slave with a description).</summary>
        public static DeviceScanAdditionalParametersEx CreateEnableWriteNewAlias(bool bEditable)
        {
            return Create(Resource.ENABLE_WRITE_ALIAS, bool.FalseString, bEditable);
        }

        /// <summary>The result of writing the alias (none yet).</summary>
        public static DeviceScanAdditionalParametersEx CreateWriteAliasResult()
        {
            DeviceScanAdditionalParametersEx parameter = Create(Resource.WRITE_RESULT, string.Empty, false);
            parameter.WriteAliasResult = WriteAliasResult.None;
            return parameter;
        }

        /// <summary>The comparison result of a device (its text).</summary>
        public static DeviceScanAdditionalParametersEx CreateResult(Result result)
        {
            DeviceScanAdditionalParametersEx parameter = Create(Resource.COMPARE_RESULT_COL_HEADER, Utilities.GetEnumDescription(result), false);
            parameter.Result = result;
            return parameter;
        }

        /// <summary>Whether the two values belong to the same column (by its name).</summary>
        public static bool SameColumn(DeviceScanAdditionalParameters parameter1, DeviceScanAdditionalParameters parameter2)
        {
            return parameter1 != null && parameter2 != null
                && string.Equals(parameter1.stColumnName, parameter2.stColumnName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * Maps localized column header texts to fixed extra column indexes for the device-scan tree table,
 * and reads the model's private column list through reflection. Callers resolve a header name to
 * its index with TryGetColumnIndex.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Collections.Generic;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal static class DefaultTreeTableModelEx
    {
        /// <summary>
        /// These indexes run from 102 to 109. LabelTreeTableViewRenderEx treats any column above 7
        /// as an editable extra column, and it looks up the result parameter by the value 104.
        /// </summary>
        internal const int ALIAS_ADDRESS_COL_INDEX = 102;
        internal const int ENABLE_ALIAS_COL_INDEX = 103;
        internal const int RESULT_COL_INDEX = 104;
        internal const int RESULT_SCANNED_DEVICE_INFO = 105;
        internal const int DUPLICATED_ALIAS_INDEX = 106;
        internal const int NEW_ALIAS_INDEX = 107;
        internal const int ENABLE_WRITE_ALIAS_INDEX = 108;
        internal const int WRITE_RESULT_INDEX = 109;

        private static IDictionary<string, int> _colDict;

        /// <summary>
        /// The dictionary is built on first access and cached in _colDict. If two resource strings
        /// were equal, Dictionary.Add would throw ArgumentException, and the cache would stay null.
        /// </summary>
        internal static IDictionary<string, int> ColumnDict
        {
            get
            {
                var dict = _colDict;
                if (dict == null)
                {
                    dict = new Dictionary<string, int>();
                    dict.Add(Resource.ALIASADDRESS, ALIAS_ADDRESS_COL_INDEX);
                    dict.Add(Resource.ENABLEALIASADDRESS, ENABLE_ALIAS_COL_INDEX);
                    dict.Add(Resource.COMPARE_RESULT_COL_HEADER, RESULT_COL_INDEX);
                    dict.Add("IScannedDeviceInfo", RESULT_SCANNED_DEVICE_INFO);
                    dict.Add(Resource.DUPLICATED_ALIAS_ADDRESS, DUPLICATED_ALIAS_INDEX);
                    dict.Add(Resource.ALIASADDRESS_NEW, NEW_ALIAS_INDEX);
                    dict.Add(Resource.ENABLE_WRITE_ALIAS, ENABLE_WRITE_ALIAS_INDEX);
                    dict.Add(Resource.WRITE_RESULT, WRITE_RESULT_INDEX);

                    _colDict = dict;
                }
                return dict;
            }
        }
        /// <summary>
        /// Returns null when the private _columns field holds something other than an LList of
        /// columns.
        /// </summary>
        internal static LList<TreeTableViewColumn> GetColumns(this DefaultTreeTableModel model)
            => Reflection.GetPrivateFieldValue(model, "_columns") as LList<TreeTableViewColumn>;

        /// <summary>
        /// Looks the name up in ColumnDict and reports success only for a positive index. For
        /// example, Resource.WRITE_RESULT gives 109 and true, while an unknown name gives -1 and
        /// false. A null name makes ContainsKey throw.
        /// </summary>
        internal static bool TryGetColumnIndex(string columnName, out int index)
        {
            index = -1;
            if (!ColumnDict.ContainsKey(columnName))
                return false;

            index = ColumnDict[columnName];
            return index > 0;
        }
    }
}

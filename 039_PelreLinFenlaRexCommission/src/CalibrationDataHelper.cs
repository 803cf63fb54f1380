using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Helper class to operate calibration weight data
    /// </summary>
    internal class CalibrationDataHelper
    {
        /// <summary>
        /// Constant with weight path
        /// </summary>
        private const string WEIGHT_PATH = "DLCDOWNLOAD_FB.sDownloadParameter.aPointWeight";

        /// <summary>
        /// Constant with raw data path
        /// </summary>
        private const string RAW_DATA_PATH = "DLCDOWNLOAD_FB.sDownloadParameter.aPointRawData";

        /// <summary>
        /// Constant with number of points
        /// </summary>
        private const string POINT_AMOUNT_PATH = "DLCDOWNLOAD_FB.sDownloadParameter.iPointAmount";

        /// <summary>
        /// Format of channel prefix
        /// </summary>
        private const string CHANNEL_FORMAT = "CH{0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationDataHelper"/> class
        /// </summary>
        protected CalibrationDataHelper()
        {
            // Protected constructor to block client
        }

        /// <summary>
        /// Gets the calibration weight for specified point
        /// </summary>
        /// <param name="parameters">Parameters</param>
        /// <param name="index">Index of a calibration point</param>
        /// <returns>Weight of a calibration point</returns>
        public static int? GetCalibrationWeight(IEnumerable<ICommissionParameter> parameters, int index)
        {
            // A missing or empty list gives null rather than a weight of zero.
            if (parameters == null || !parameters.Any())
            {
                return null;
            }

            // The match uses the exact indexed path, so index 2 needs "...aPointWeight[2]"; only
            // the first match is used.
            var weight = parameters.Where(param => param != null && param.IsDownload && param.DownloadPath.Equals(string.Format("{0}[{1}]", WEIGHT_PATH, index), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            if (weight == null)
            {
                return null;
            }

            int parsedValue;

            // A value that is not an integer gives null, just like a missing point.
            if (!int.TryParse(weight.Value, out parsedValue))
            {
                return null;
            }

            return parsedValue;
        }

        /// <summary>
        /// Gets the parameters that could be downloaded for channel with specified channel ID
        /// </summary>
        /// <param name="channelId">ID of a calibration channel</param>
        /// <param name="parameters">All available commission parameters</param>
        /// <returns>List of downloadable commission parameters</returns>
        public static IEnumerable<ICommissionParameter> GetDownloadParameters(int channelId, IEnumerable<ICommissionParameter> parameters)
        {
            if (parameters == null || !parameters.Any())
            {
                return new List<ICommissionParameter>();
            }

            // Channel IDs are zero-based but the names are one-based, so channel 0 matches names
            // starting with "CH1".
            string channPrefix = string.Format(CultureInfo.InvariantCulture, CHANNEL_FORMAT, channelId + 1);

            // The result is evaluated lazily, so later changes to the source list show up in it.
            return parameters.Where(param => param != null && param.IsDownload && param.Name.StartsWith(channPrefix, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the calibration points amount
        /// </summary>
        /// <param name="parameters">Commission parameters</param>
        /// <param name="count">Resulting points amount</param>
        /// <returns>True if number of points is successully extracted</returns>
        public static bool TryGetCalibrationPointNumber(IEnumerable<ICommissionParameter> parameters, out int count)
        {
            // Unlike the other methods, this one throws on a null list instead of returning false.
            count = 0;

            var paramList = parameters.Where(param => param != null && param.IsDownload && param.DownloadPath.Equals(POINT_AMOUNT_PATH, StringComparison.OrdinalIgnoreCase));

            if (!paramList.Any())
            {
                return false;
            }

            var param = paramList.FirstOrDefault();
            // The count is 0 whenever parsing fails.
            return param != null && int.TryParse(param.Value, out count);
        }

        /// <summary>
        /// If parameter is raw data item, gets index or raw data (aPointRawData[0]) otherwise returns null
        /// </summary>
        /// <param name="parameter">Commission parameter</param>
        /// <returns>Raw data index or null</returns>
        public static int? GetRawDataIndex(ICommissionParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            if (!IsRawData(parameter))
            {
                return null;
            }

            // Only the first pair of brackets is read, so "aPointRawData[3]" gives 3.
            var start = parameter.DownloadPath.IndexOf("[", StringComparison.Ordinal);
            var end = parameter.DownloadPath.IndexOf("]", StringComparison.Ordinal);

            // Empty brackets "[]", or a "]" that comes before "[", give null.
            if (end - start <= 1)
            {
                return null;
            }

            int index;
            if (!int.TryParse(parameter.DownloadPath.Substring(start + 1, end - start - 1), out index))
            {
                return null;
            }

            return index;
        }

        /// <summary>
        /// Checks if parameter is RawData item
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>True if download path points to raw data</returns>
        public static bool IsRawData(ICommissionParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            // This check is case-sensitive, while IsEmptyRawData ignores case.
            return parameter.DownloadPath.StartsWith(RAW_DATA_PATH, StringComparison.Ordinal);
        }

        /// <summary>
        /// Calculates the default raw data value for the parameter
        /// </summary>
        /// <param name="parameter">Raw data parameter</param>
        /// <param name="defValue">Default raw data depends on point index (0, 1000, 2000, 3000)</param>
        /// <returns>True if default value is extracted successfully</returns>
        public static bool TryGetDefaultRawData(ICommissionParameter parameter, out string defValue)
        {
            defValue = string.Empty;

            if (!IsRawData(parameter))
            {
                return false;
            }

            // The index is parsed the same way as in GetRawDataIndex and must stay in step with
            // it.
            var end = parameter.DownloadPath.IndexOf("]", StringComparison.Ordinal);
            var start = parameter.DownloadPath.IndexOf("[", StringComparison.Ordinal);

            if (end - start <= 1)
            {
                return false;
            }

            int index;
            if (!int.TryParse(parameter.DownloadPath.Substring(start + 1, end - start - 1), out index))
            {
                return false;
            }

            // The default grows by 1000 per point, so index 2 gives "2000".
            defValue = string.Format(CultureInfo.InvariantCulture, "{0}", index * 1000);
            return true;
        }

        /// <summary>
        /// Returns channel ids separated with ',' used in applied parameters.
        /// </summary>
        /// <param name="parameters">All parameters</param>
        /// <returns>String with 0,1,2,3 channels separated by ','</returns>
        public static string GetChannelIds(IEnumerable<ICommissionParameter> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            var channelIds = new HashSet<string>();

            foreach (var param in parameters)
            {
                // Only the single character after "CH" is taken, so "CH12" would give "1".
                if (!string.IsNullOrEmpty(param.Name) && param.Name.Length > 2 && param.Name.StartsWith("CH", StringComparison.Ordinal))
                {
                    // The HashSet removes duplicates, so several parameters from one channel add
                    // only one ID.
                    channelIds.Add(param.Name.Substring(2, 1));
                }
            }

            var selection = from channelId in channelIds
                            select channelId;

            // The IDs are the one-based digits from the names; their order follows HashSet
            // enumeration and is not sorted.
            return string.Join(",", selection);
        }


        /// <summary>
        /// Finds raw data parameters without a value and assigns them the default value 0,1000,2000,3000.
        /// </summary>
        /// <param name="parameters">Commission parameters</param>
        /// <returns>True if wrong data has been replaced, otherwise false</returns>
        public static bool ReplaceInvalidRawDataWithDefault(IEnumerable<ICommissionParameter> parameters)
        {
            // This is a lazy query, so it is evaluated once by Any and again by the loop.
            var invalidRawData = FindInvalidCalibrationData(parameters);
            if (!invalidRawData.Any())
            {
                return false;
            }

            foreach (var invalidInput in invalidRawData)
            {
                var channel = GetRawDataIndex(invalidInput);
                // A parameter whose index cannot be parsed keeps its empty value, yet the method
                // still returns true.
                if (channel.HasValue && TryGetDefaultRawData(invalidInput, out string defaultValue))
                {
                    // Filling a value removes that parameter from the lazy query, but the loop can
                    // still continue because the source list itself is not changed.
                    invalidInput.Value = defaultValue;
                }
            }

            return true;
        }

        /// <summary>
        /// Find wrong raw data in aPointRawData array
        /// </summary>
        /// <param name="parameters">Commission parameters</param>
        /// <returns>List of wrong commissioning parameters</returns>
        public static IEnumerable<ICommissionParameter> FindInvalidCalibrationData(IEnumerable<ICommissionParameter> parameters)
        {
            // The anonymous ch field is computed but not used by the filter.
            return parameters is null || !parameters.Any() ? new List<ICommissionParameter>()
                : parameters.Select(param => new { param, ch = GetRawDataIndex(param) })
                            .Where(e => IsEmptyRawData(e.param))
                            .Select(e => e.param);
        }

        /// <summary>
        /// A parameter counts as empty raw data only if it is a download parameter with no value
        /// and a raw-data path.
        /// </summary>
        internal static bool IsEmptyRawData(ICommissionParameter param)
        {
            if (param is null)
            {
                return false;
            }

            // A value made only of whitespace counts as filled.
            if (!string.IsNullOrEmpty(param.Value))
            {
                return false;
            }

            if (!param.IsDownload)
            {
                return false;
            }

            return param.DownloadPath.StartsWith(RAW_DATA_PATH, StringComparison.OrdinalIgnoreCase);
        }
    }
}

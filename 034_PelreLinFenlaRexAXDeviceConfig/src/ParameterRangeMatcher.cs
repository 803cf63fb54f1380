/*
 * Matches a location whose parameter ID falls within an inclusive range. The range is parsed from
 * a "min~max" string, and the connector and path rules are the same as in ParameterMatcher.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ParameterRangeMatcher : ParameterMatcher
    {
        private readonly long _minParamId;
        private readonly long _maxParamId;
        private const int MIN_ID_RANGE = 0;
        private const int MAX_ID_RANGE = 1;

        /// <summary>
        /// The base ID of -1 is not used by this class's IsMatch. For example, "100~200" gives min
        /// 100 and max 200. Text after a second '~' is ignored, and a non-numeric part makes
        /// Convert.ToInt64 throw.
        /// </summary>
        public ParameterRangeMatcher(int connectorId, string paramIdRange, string path)
            : base(connectorId, -1L, path)
        {
            string[] paramIdRangeArray = paramIdRange.Split('~');
            _minParamId = Convert.ToInt64(paramIdRangeArray[MIN_ID_RANGE], System.Globalization.CultureInfo.InvariantCulture);
            _maxParamId = Convert.ToInt64(paramIdRangeArray[MAX_ID_RANGE], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both bounds are inclusive. With "100~200", the IDs 100 and 200 match, but 99 and 201 do
        /// not.
        /// </summary>
        public override bool IsMatch(int connectorId, long paramId, string[] componentPath)
        {
            return connectorId == _connectorId
                 && paramId >= _minParamId
                 && paramId <= _maxParamId
                 && this.CompareComponentPath(_path, componentPath);
        }
    }
}

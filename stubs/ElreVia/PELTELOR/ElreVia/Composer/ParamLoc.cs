// Stand-in of the host (IDE core) type ParamLoc: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Where a parameter (channel) of a device lies: the device's path, the connector (none for the device's own
    /// parameters), the parameter's id, the path of the sub-element and the name shown. The stand-in's text form is
    /// <c>device.path|connector|parameterId|sub.element|visible name</c> (an empty connector: none).
    /// </summary>
    public class ParamLoc
    {
        public ParamLoc(DPath devicePath, int? connectorId, uint parameterId, DPath subElemPath, string stVisibleParamName)
        {
            DevicePath = devicePath ?? new DPath();
            ConnectorId = connectorId;
            ParameterId = parameterId;
            SubElemPath = subElemPath ?? new DPath();
            VisibleParamName = stVisibleParamName ?? string.Empty;
        }

        public DPath DevicePath { get; }

        public int? ConnectorId { get; }

        public uint ParameterId { get; }

        public DPath SubElemPath { get; }

        public string VisibleParamName { get; }

        public override string ToString()
        {
            return string.Join("|", DevicePath.ToString(), ConnectorId.HasValue ? ConnectorId.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
                ParameterId.ToString(CultureInfo.InvariantCulture), SubElemPath.ToString(), VisibleParamName);
        }

        /// <summary>Reads the text form (see the class); a text of another form throws a FormatException.</summary>
        public static ParamLoc Parse(string stValue)
        {
            if (stValue == null)
                throw new ArgumentNullException("stValue");
            string[] parts = stValue.Split('|');
            uint nParameterId;
            int nConnector = 0;
            if (parts.Length != 5 || parts[0].Length == 0 || !uint.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out nParameterId)
                || (parts[1].Length > 0 && !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out nConnector)))
                throw new FormatException(string.Format("'{0}' is no channel (device|connector|parameter|element|name).", stValue));
            return new ParamLoc(new DPath(parts[0]), parts[1].Length > 0 ? nConnector : (int?)null, nParameterId,
                parts[3].Length > 0 ? new DPath(parts[3]) : new DPath(), parts[4]);
        }
    }
}

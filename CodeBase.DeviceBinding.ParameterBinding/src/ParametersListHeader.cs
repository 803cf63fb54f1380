// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers (013's device adapter,
// 014's device data grid); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// The header of a parameter list on a connector: the parameter <see cref="HeaderId"/> whose sub-elements
    /// <c>FirstParameterId</c> and <c>Count</c> give the id of the list's first entry and the number of entries (entry n
    /// is parameter FirstParameterId + n); the most entries are its sub-element <c>MaxCount</c>, else the maximum of its
    /// Count (0: no limit). A header without these sub-elements holds the count as its value, and its list begins at the
    /// next id.
    /// </summary>
    public class ParametersListHeader
    {
        public const string FirstParameterIdElement = "FirstParameterId";
        public const string CountElement = "Count";
        public const string MaxCountElement = "MaxCount";

        private ParametersListHeader(int connectorId, long headerId, long firstParameterId, int count, long maxCount, bool hasSubElements)
        {
            MaxCount = maxCount;
            ConnectorId = connectorId;
            HeaderId = headerId;
            FirstParameterId = firstParameterId;
            Count = count;
            HasSubElements = hasSubElements;
        }

        public int ConnectorId { get; }

        public long HeaderId { get; }

        public long FirstParameterId { get; }

        /// <summary>The most entries the list takes; 0 for no limit.</summary>
        public long MaxCount { get; }

        /// <summary>The number of entries; set it and <see cref="Save"/> to store it.</summary>
        public int Count { get; set; }

        private bool HasSubElements { get; }

        /// <summary>Reads the header <paramref name="headerId"/> of the connector; null when the connector has none.</summary>
        public static ParametersListHeader GetParametersListHeader(IConnector connector, long headerId)
        {
            if (connector == null || connector.HostParameterSet == null || !connector.HostParameterSet.Contains(headerId))
            {
                return null;
            }

            IParameter header = connector.HostParameterSet.GetParameter(headerId);
            if (header.HasSubElements && header.SubElements.Contains(CountElement))
            {
                long first = header.SubElements.Contains(FirstParameterIdElement)
                    ? ParseLong(header.SubElements[FirstParameterIdElement].Value, headerId + 1)
                    : headerId + 1;
                IDataElement count = header.SubElements[CountElement];
                long maxCount = header.SubElements.Contains(MaxCountElement)
                    ? ParseLong(header.SubElements[MaxCountElement].Value, 0)
                    : ParseLong(count.MaxValue, 0);
                return new ParametersListHeader(connector.ConnectorId, headerId, first, (int)ParseLong(count.Value, 0), maxCount, true);
            }

            return new ParametersListHeader(connector.ConnectorId, headerId, headerId + 1, (int)ParseLong(header.Value, 0), ParseLong(header.MaxValue, 0), false);
        }

        /// <summary>Writes <see cref="Count"/> into the header on the device being edited.</summary>
        public void Save(DeviceEditorWrapper deviceEditor)
        {
            deviceEditor.SetDataElementValue(Count.ToString(CultureInfo.InvariantCulture), ConnectorId, HeaderId, HasSubElements ? CountElement : null);
        }

        private static long ParseLong(string text, long fallback)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return fallback;
            }

            text = text.Trim();
            if (text.StartsWith("16#", StringComparison.Ordinal))
            {
                return Convert.ToInt64(text.Substring(3).Replace("_", string.Empty), 16);
            }

            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}

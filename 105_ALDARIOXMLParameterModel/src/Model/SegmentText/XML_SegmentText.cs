namespace ALDARIO.XMLParameterModel.Model.SegmentText
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// A segment text identified by PTIndex, with its configuration ids and sub-definitions.
    /// </summary>
    public class XML_SegmentText
    {
        #region C'tor

        /// <summary>
        /// Initializes a new instance of the <see cref="XML_SegmentText"/> class.
        /// </summary>
        public XML_SegmentText()
        {
            ConfigIDs = new List<int>();
            SubDefinitions = new List<XML_SegmentTextSubDefinition>();
        }
        #endregion C'tor

        #region Public Properties

        /// <summary>
        /// Gets the PTIndex.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [XmlElement("PTIndex")]
        public int PTIndex { get; set; }

        /// <value>The config identifier list string.</value>
        [System.Xml.Serialization.XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // The ids are written sorted ascending and comma-joined. For example, {3,1}
                // becomes "1,3".
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Empty entries are skipped, and non-integer text throws FormatException.
                this.ConfigIDs = value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, System.Globalization.NumberStyles.Integer)).ToList();
            }
        }

        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }

        /// <summary>
        /// SubDefinitions
        /// </summary>
        [XmlElement("Sub")]
        public List<XML_SegmentTextSubDefinition> SubDefinitions { get; set; }
        /// <summary>
        /// Serialize SubDefinitions
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeSubDefinitions()
        {
            // Null and empty lists both write no <Sub> elements. The constructor creates a list,
            // so reading still yields an empty list when none are present.
            return this.SubDefinitions != null && this.SubDefinitions.Count > 0;
        }
        #endregion Public Properties
    }
}

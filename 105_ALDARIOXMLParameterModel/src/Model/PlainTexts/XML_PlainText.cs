/*
 * Holds one plain-text table entry for XML serialization: an index, the configuration IDs it
 * belongs to, and its list of definitions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model.PlainTexts
{
    /// <summary>
    /// XML_PlainText
    /// </summary>
    public class XML_PlainText
    {
        /// <value>The index.</value>
        [XmlElement("PTIndex")]
        public Int32 Index
        {
            get; set;
        }

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // Writes the IDs sorted ascending and comma-joined, so [3,1] becomes "1,3";
                // duplicates are kept.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Parses "3,,1" into [3,1], because empty items are dropped; a non-integer item
                // makes int.Parse throw, and a null value throws at Split.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }



        public XML_PlainText()
        {
            this.PlainTextDefinitions = new List<XML_PlainTextDefinition>();
            ConfigIDs = new List<int>();
        }

        /// <summary>
        /// Each definition is written as a repeated Def element directly under the entry, with no
        /// wrapping list element.
        /// </summary>
        [XmlElement("Def")]
        public List<XML_PlainTextDefinition> PlainTextDefinitions { get; set; }

        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }
    }
}

/*
 * Describes one wizard for XML serialization: its name, a GUID string, the configuration IDs it
 * applies to, and lists of parameter group IDs, parameter lists and functionalities. Those three
 * lists are left out of the output when null or empty, through the ShouldSerialize methods that
 * XmlSerializer finds by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model.Wizards
{
    /// <summary>
    /// XML_Wizard
    /// </summary>
    public class XML_Wizard
    {
        public XML_Wizard()
        {
            GUID = System.Guid.Empty.ToString();
            ConfigIDs = new List<int>();
        }
        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("GUID")]
        public string GUID { get; set; }

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // Sorted ascending, so IDs read as "5,2" are written back as "2,5".
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Empty items between commas are skipped; an item that is not an integer makes
                // int.Parse throw.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }
        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }

        /// <value>The parameter group identifier list.</value>
        [XmlArray("ParameterGroupIDs")]
        [XmlArrayItem("ParameterGroupID")]
        public List<int> ParameterGroupIDs { get; set; }

        [XmlArray("ParameterLists")]
        [XmlArrayItem("ParameterList")]
        public List<XML_WizardParameterList> ParameterLists { get; set; }

        [XmlArray("Functionalities")]
        [XmlArrayItem("Functionality")]
        public List<XML_WizardFunctionality> Functionalities { get; set; }

        /// <summary>
        /// The null test comes first because the constructor does not create this list, nor
        /// ParameterGroupIDs or ParameterLists.
        /// </summary>
        public bool ShouldSerializeFunctionalities()
        {
            return this.Functionalities != null && this.Functionalities.Count > 0;
        }

        public bool ShouldSerializeParameterGroupIDs()
        {
            return this.ParameterGroupIDs != null && this.ParameterGroupIDs.Count > 0;
        }

        public bool ShouldSerializeParameterLists()
        {
            // An empty list is treated like null, so no empty ParameterLists element is written.
            return this.ParameterLists != null && this.ParameterLists.Count > 0;
        }
    }
}

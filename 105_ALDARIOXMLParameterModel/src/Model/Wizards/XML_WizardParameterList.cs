/*
 * Groups wizard parameters under one set of configuration IDs, written as a Founds attribute with
 * the parameters as repeated Parameter elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model.Wizards
{
    /// <summary>
    /// XML_WizardParameterList
    /// </summary>
    public class XML_WizardParameterList
    {
        public XML_WizardParameterList()
        {
            ConfigIDs = new List<int>();
            Parameters = new List<XML_WizardParameter>();
        }
        /// <value>The config identifier list string.</value>
        [XmlAttribute("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // Sorts before joining, so the attribute text does not depend on list order.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Reverses the getter: "2,7" gives [2,7]; empty items are skipped and a
                // non-integer item makes int.Parse throw.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }
        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }

        [XmlElement("Parameter")]
        public List<XML_WizardParameter> Parameters { get; set; }
    }
}

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model.Wizards
{
    /// <summary>
    /// XML_WizardFunctionality
    /// </summary>
    public class XML_WizardFunctionality
    {
        /// <summary>
        /// Value defaults to an empty string, so by default ShouldSerializeValue leaves out the
        /// Value attribute.
        /// </summary>
        public XML_WizardFunctionality()
        {
            Value = string.Empty;
            ConfigIDs = new List<int>();
        }


        /// <summary>
        /// FunctionalityID has no default. When it is null, XmlSerializer omits the attribute.
        /// </summary>
        [XmlAttribute("FunctionID")]
        public string FunctionalityID { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // The ids are written sorted ascending and comma-joined. An empty list writes an
                // empty element.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Parsing drops empty entries such as "4,,7". Non-integer entries throw
                // FormatException.
                this.ConfigIDs = value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }

        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }

        /// <summary>
        /// Determines whether [should serialize value].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize value]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeValue()
        {
            // Null and empty Value both suppress the attribute. On reading, an absent attribute
            // leaves the empty-string default from the constructor.
            return !string.IsNullOrEmpty(Value);
        }
    }
}

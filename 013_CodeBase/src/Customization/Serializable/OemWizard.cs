/*
 * Wizard section: PLC categories nest under a PLCCategories wrapper, and one DefaultPlc element
 * gives a PLC by name, numeric type and id.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemWizard
    {
        [XmlArray("PLCCategories")]
        [XmlArrayItem("PLCCategory")]
        public OemWizardPLCCategory[] PLCCategories { get; set; }

        [XmlElement("DefaultPlc")]
        public OemDefaultPlc DefaultPlc { get; set; }
    }
}

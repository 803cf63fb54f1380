/*
 * Root of the OEMCustomization document, holding the profile, wizard and Profibus sections as
 * child elements.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlRoot("OEMCustomization")]
    public class OemSerializable
    {
        public OemProfiles Profiles { get; set; }

        public OemWizard Wizard { get; set; }

        public OemProfibus Profibus { get; set; }

    }
}

/*
 * Profile children sit directly under this element with no wrapper and are collected into the
 * array. Two string attributes are named for the redundant and free profiles.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("Profiles")]
    public class OemProfiles
    {

        [XmlElement("Profile")]
        public OemProfile[] Profiles { get; set; }


        [XmlAttribute]
        public string RedundantProfile { get; set; }

        [XmlAttribute]
        public string FreeProfile { get; set; }

    }
}

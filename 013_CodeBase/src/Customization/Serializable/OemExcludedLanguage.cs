/*
 * One language entry in XML: the element text, plus a flag attribute for redundant projects only.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemExcludedLanguage
    {
        [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }

        [XmlText]
        public string Value { get; set; } 
    }
}

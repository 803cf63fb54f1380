/*
 * Describes one Pou element. Its scalar settings are attributes, and its included and excluded
 * languages each nest as Language children under their own wrapper element.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("Pou")]
    public class OemPou
    {
        [XmlAttribute]
        public bool Optional { get; set; }

        [XmlAttribute]
        public string ProgramName { get; set; }

        [XmlAttribute]
        public string GroupString { get; set; }

        /// <summary>
        /// A missing bool attribute deserializes as false, so this and the next flag default to
        /// off.
        /// </summary>
        [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }

        [XmlAttribute]
        public bool OnlySimpleProject { get; set; }

        [XmlAttribute]
        public string DependsOnProgram { get; set; }

        [XmlAttribute]
        public string PouComment { get; set; }

        [XmlArray("IncludedLanguages")]
        [XmlArrayItem("Language")]
        public OemIncludedLanguage[] IncludedLanguages { get; set; }

        [XmlArray("ExcludedLanguages")]
        [XmlArrayItem("Language")]
        public OemExcludedLanguage[] ExcludedLanguages { get; set; }

    }
}

/*
 * Describes one Task element. It extends the base task settings with visibility, grouping,
 * project-type and dependency attributes, a default language, and included and excluded language
 * lists shaped like those of a Pou.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("Task")]
    public class OemTask : OemBaseTask
    {
        [XmlAttribute]
        public bool Optional { get; set; }

        [XmlAttribute]
        public string VisibleProgramName { get; set; }

        [XmlAttribute]
        public string GroupString { get; set; }

        [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }

        [XmlAttribute]
        public bool OnlySimpleProject { get; set; }

        [XmlAttribute]
        public string DependsOnProgram { get; set; }

        [XmlAttribute]
        public string PouComment { get; set; }

        /// <summary>
        /// This has no XmlAttribute marking, so it is read from a DefaultLanguage child element
        /// rather than an attribute.
        /// </summary>
        public string DefaultLanguage { get; set; }

        [XmlArray("IncludedLanguages")]
        [XmlArrayItem("Language")]
        public OemIncludedLanguage[] IncludedLanguages { get; set; }

        [XmlArray("ExcludedLanguages")]
        [XmlArrayItem("Language")]
        public OemExcludedLanguage[] ExcludedLanguages { get; set; }
    }

}

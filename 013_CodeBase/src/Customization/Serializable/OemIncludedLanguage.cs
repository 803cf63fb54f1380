/*
 * Same XML shape as the excluded entry: language text plus a flag attribute for redundant projects
 * only.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemIncludedLanguage
    {
         [XmlAttribute]
        public bool OnlyRedundantProject { get; set; }
        [XmlText]
        public string Value { get; set; } 
    }

}

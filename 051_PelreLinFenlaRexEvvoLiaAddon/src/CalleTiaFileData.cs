/*
 * Serializable record for one toolbox tree entry, mirrored to XML by XmlSerializer; each entry
 * nests its children recursively under a ChildNodes element with one ChildNode element per child,
 * so a whole tree round-trips as a single object graph.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    [Serializable]
    public class CalleTiaFileData
    {
        [XmlElement("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElement("DataFormat")]
        public string DataFormat { get; set; } = string.Empty;

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("IsItem")]
        public bool IsItem { get; set; }

        [System.Xml.Serialization.XmlElement("LibTitle")]
        public string LibTitle { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlElement("Operator")]
        public Operator Operator { get; set; } = default;

        [System.Xml.Serialization.XmlElement("ViewTypeID")]
        public string ViewTypeID { get; set; } = string.Empty;

        /// <summary>
        /// Left null for entries without children, and the loader walks this array only for
        /// category entries.
        /// </summary>
        [XmlArray("ChildNodes")]
        [XmlArrayItem("ChildNode", typeof(CalleTiaFileData))]
        public CalleTiaFileData[] ChildNodes { get; set; }

        public CalleTiaFileData()
        {

        }

    }
}

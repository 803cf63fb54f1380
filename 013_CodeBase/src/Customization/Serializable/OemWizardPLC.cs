/*
 * Types for the wizard's controller data. They cover a PLC with a name, an id and a list of
 * runtime systems, the default-PLC record, and each runtime-system entry with its text, id and
 * version.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    [XmlType("PLC")]
    public class OemWizardPLC
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlArray("RuntimeSystems")]
        [XmlArrayItem("RTS")]
        public RTS[] RuntimeSystems { get; set; }
    }

    public class OemDefaultPlc
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Parsed as int, so a non-numeric Type attribute makes deserialization fail.
        /// </summary>
        [XmlAttribute("Type")]
        public int Type { get; set; }

        [XmlAttribute("Id")]
        public string Id { get; set; }

     }

    public class RTS
    {
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

      
    }
}

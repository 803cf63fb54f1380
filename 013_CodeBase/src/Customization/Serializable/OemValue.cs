/*
 * A setting whose Default attribute sits beside the element text holding the value.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemValue
    {
        [XmlAttribute]
        public string Default { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

}

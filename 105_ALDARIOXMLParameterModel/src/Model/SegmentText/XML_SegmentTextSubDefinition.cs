/*
 * Holds one segment-text sub-entry for XML serialization: a value, a type byte and one name.
 */
namespace ALDARIO.XMLParameterModel.Model.SegmentText
{
    using System;
    using System.Xml.Serialization;
    public class XML_SegmentTextSubDefinition
    {
        [XmlElement("Val")]
        public int Value { get; set; }

        [XmlElement("PTType")]
        public Byte PtType { get; set; }

        [XmlElement("Name1")]
        public string Name1
        {
            get { return this._name1; }
            // Null becomes empty and other text is trimmed, so the getter never returns null.
            set { this._name1 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name1 = string.Empty;
    }
}

/*
 * Names one parameter a wizard refers to, by ID, index and sub-index, all written as XML
 * attributes.
 */
using System;
using ALDARIO.Combivis.Utilities;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model.Wizards
{
    /// <summary>
    /// XML_WizardParameter
    /// </summary>
    public class XML_WizardParameter
    {
        public XML_WizardParameter()
        {
            // Index starts at -1, which IndexString formats with X4 as "FFFFFFFFh", since X prints
            // all 32 bits of a negative Int32.
            this.Index = -1;
            this.AllSubParameters = false;
        }

        /// <value>The identifier.</value>
        [XmlAttribute("ID")]
        public string ID { get; set; }

        /// <value>The index.</value>
        [XmlAttribute("Index")]
        public string IndexString { get { return string.Format("{0:X4}h", Index); } set { Index = value.AldarioHexOrIntStringToInt(); } }

        /// <value>The index.</value>
        [XmlIgnore]
        public Int32 Index { get; set; }

        /// <value>The sub index.</value>
        [XmlAttribute("SubIndex")]
        public Byte SubIndex { get; set; }

        /// <value>if set to <c>true</c> [all sub parameters].</value>
        [XmlAttribute("AllSubParameters")]
        public Boolean AllSubParameters { get; set; }

        public bool ShouldSerializeSubIndex()
        {
            // Sub-index 0 is omitted; a missing attribute reads back as the default 0, so the
            // value survives.
            return SubIndex != 0;
        }

        public bool ShouldSerializeAllSubParameters()
        {
            // Only true is written; false is the default, so an absent attribute reads back
            // unchanged.
            return AllSubParameters;
        }


    }
}

/*
 * Root object deserialized from the embedded wrapper XML by BaseDDFWrapper.Load, holding the
 * device groups and their parameter sets.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType("DDFWrapper")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class DDFWrapperStructure
    {
        
        private DDFWrapperDevices[] schemasField;
        
        private DDFWrapperParameters[] parametersField;
        
        /// <summary>
        /// Read from one wrapping array element whose Devices children each become a group;
        /// Parameters elements, by contrast, repeat directly under the root.
        /// </summary>
        [XmlArrayItem("Devices", IsNullable = false)]
        public DDFWrapperDevices[] Schemas
        {
            get { return schemasField; }
            set { schemasField = value; }
        }

        [XmlElement("Parameters")]
        public DDFWrapperParameters[] Parameters
        {
            get { return parametersField; }
            set { parametersField = value; }
        }
    }
}

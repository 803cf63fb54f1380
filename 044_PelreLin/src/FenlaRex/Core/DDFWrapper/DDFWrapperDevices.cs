/*
 * Groups device entries under one Identifier; XmlSerializer fills DeviceList from repeated Device
 * child elements.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType("Devices")]
    public class DDFWrapperDevices
    {
        private DDFWrapperDevice[] deviceField;
        
        private string identifierField;

        [XmlElement("Device")]
        public DDFWrapperDevice[] DeviceList
        {
            get { return deviceField; }
            set { deviceField = value; }
        }

        /// <summary>
        /// BaseDDFWrapper links a matched group to its parameters by comparing this value with
        /// Parameters.Identifier, ignoring case.
        /// </summary>
        [XmlAttribute]
        public string Identifier
        {
            get { return identifierField; }
            set { identifierField = value; }
        }
    }
}

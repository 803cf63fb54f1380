/*
 * One device entry of the wrapper XML, deserialized from a Device element whose five attributes
 * become these properties. BaseDDFWrapper.GetDeviceInfo compares a queried identification against
 * Type, Id, ModuleId and CompatibleVersion, and ConnectorInterface against the connector name.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    [Serializable]
    [DesignerCategory("code")]
    [XmlType("Device")]
    public class DDFWrapperDevice
    {
        
        private UInt16 typeField;
        
        private String idField;
        
        private String moduleIdField;
        
        private String compatibleVersionField;
        
        /// <summary>
        /// An empty or missing value matches only a null or empty connector name; otherwise the
        /// comparison ignores case.
        /// </summary>
        private String connectorInterfaceField;

        [XmlAttribute]
        public UInt16 Type
        {
            get { return typeField; }
            set { typeField = value; }
        }

        [XmlAttribute]
        public String Id
        {
            get { return idField; }
            set { idField = value; }
        }

        [XmlAttribute]
        public String ModuleId
        {
            get { return moduleIdField; }
            set { moduleIdField = value; }
        }

        [XmlAttribute]
        public String CompatibleVersion
        {
            get { return compatibleVersionField; }
            set { compatibleVersionField = value; }
        }

        [XmlAttribute]
        public String ConnectorInterface
        {
            get { return connectorInterfaceField; }
            set { connectorInterfaceField = value; }
        }

    }
}

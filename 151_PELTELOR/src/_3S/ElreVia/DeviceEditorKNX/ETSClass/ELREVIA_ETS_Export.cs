namespace PELTELOR.ElreVia.DeviceEditorKNX.ETSClass {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ELREVIA_ETS_Export {
        
        private ELREVIA_ETS_ExportMetaData metaDataField;
        
        private ELREVIA_ETS_ExportCommunicationObject[] communicationObjectField;
        
        /// <remarks/>
        public ELREVIA_ETS_ExportMetaData MetaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CommunicationObject")]
        public ELREVIA_ETS_ExportCommunicationObject[] CommunicationObject {
            get {
                return this.communicationObjectField;
            }
            set {
                this.communicationObjectField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ELREVIA_ETS_ExportMetaData {
        
        private System.DateTime dateTimeField;
        
        private string descriptionField;
        
        private ulong identificationField;
        
        private string nameField;
        
        private string versionField;
        
        /// <remarks/>
        public System.DateTime DateTime {
            get {
                return this.dateTimeField;
            }
            set {
                this.dateTimeField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public ulong Identification {
            get {
                return this.identificationField;
            }
            set {
                this.identificationField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ELREVIA_ETS_ExportCommunicationObject {
        
        private int channelNumberField;
        
        private ELREVIA_ETS_ExportCommunicationObjectDataPointType dataPointTypeField;
        
        private ELREVIA_ETS_ExportCommunicationObjectDirection directionField;
        
        private string identifierField;

        private string nameField;
        
        private string objectFunctionField;
        
        /// <remarks/>
        public int ChannelNumber {
            get {
                return this.channelNumberField;
            }
            set {
                this.channelNumberField = value;
            }
        }
        
        /// <remarks/>
        public ELREVIA_ETS_ExportCommunicationObjectDataPointType DataPointType {
            get {
                return this.dataPointTypeField;
            }
            set {
                this.dataPointTypeField = value;
            }
        }
        
        /// <remarks/>
        public ELREVIA_ETS_ExportCommunicationObjectDirection Direction {
            get {
                return this.directionField;
            }
            set {
                this.directionField = value;
            }
        }
        
        /// <remarks/>
        public string Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string ObjectFunction {
            get {
                return this.objectFunctionField;
            }
            set {
                this.objectFunctionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ELREVIA_ETS_ExportCommunicationObjectDataPointType {
        
        private int typeField;

        private int subTypeField;
        
        /// <remarks/>
        public int Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public int SubType {
            get {
                return this.subTypeField;
            }
            set {
                this.subTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ELREVIA_ETS_ExportCommunicationObjectDirection {
        
        /// <remarks/>
        Read,
        
        /// <remarks/>
        Write,
    }
}

namespace PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ConnectorTypeRole {
        
        /// <remarks/>
        parent,
        
        /// <remarks/>
        child,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    public enum StopResetBehaviourType {
        
        /// <remarks/>
        KeepCurrentValues,
        
        /// <remarks/>
        SetToDefault,
        
        /// <remarks/>
        ExecuteProgram,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum FileTypeFileref {
        
        /// <remarks/>
        local,
    }
}

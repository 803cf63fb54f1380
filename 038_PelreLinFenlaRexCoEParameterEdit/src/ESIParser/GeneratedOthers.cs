namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AccessTypeReadRestrictions {
        
        /// <remarks/>
        PreOP,
        
        /// <remarks/>
        PreOp,
        
        /// <remarks/>
        PreOP_SafeOP,
        
        /// <remarks/>
        PreOP_OP,
        
        /// <remarks/>
        SafeOP,
        
        /// <remarks/>
        SafeOP_OP,
        
        /// <remarks/>
        OP,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AccessTypeWriteRestrictions {
        
        /// <remarks/>
        PreOP,
        
        /// <remarks/>
        PreOp,
        
        /// <remarks/>
        PreOP_SafeOP,
        
        /// <remarks/>
        PreOP_OP,
        
        /// <remarks/>
        SafeOP,
        
        /// <remarks/>
        SafeOP_OP,
        
        /// <remarks/>
        OP,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsCategory {
        
        /// <remarks/>
        m,
        
        /// <remarks/>
        o,
        
        /// <remarks/>
        c,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsPdoMapping {
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        RT,
        
        /// <remarks/>
        t,
        
        /// <remarks/>
        r,
        
        /// <remarks/>
        tr,
        
        /// <remarks/>
        rt,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSafetyMapping {
        
        /// <remarks/>
        si,
        
        /// <remarks/>
        SI,
        
        /// <remarks/>
        so,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        sio,
        
        /// <remarks/>
        SIO,
        
        /// <remarks/>
        sp,
        
        /// <remarks/>
        SP,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSdoAccess {
        
        /// <remarks/>
        CompleteAccess,
        
        /// <remarks/>
        SubIndexAccess,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsCategory {
        
        /// <remarks/>
        m,
        
        /// <remarks/>
        o,
        
        /// <remarks/>
        c,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsPdoMapping {
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        RT,
        
        /// <remarks/>
        t,
        
        /// <remarks/>
        r,
        
        /// <remarks/>
        tr,
        
        /// <remarks/>
        rt,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsSafetyMapping {
        
        /// <remarks/>
        si,
        
        /// <remarks/>
        SI,
        
        /// <remarks/>
        so,
        
        /// <remarks/>
        SO,
        
        /// <remarks/>
        sio,
        
        /// <remarks/>
        SIO,
        
        /// <remarks/>
        sp,
        
        /// <remarks/>
        SP,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckSerialNo {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckProductCode {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeTypeCheckRevisionNo {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        EQ,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EQ_OR_G")]
        EQ_OR_G,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("LW_EQ")]
        LW_EQ,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("LW_EQ_HW_EQ_OR_G")]
        LW_EQ_HW_EQ_OR_G,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HW_EQ")]
        HW_EQ,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HW_EQ_LW_EQ_OR_G")]
        HW_EQ_LW_EQ_OR_G,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemChoiceType {
        
        /// <remarks/>
        Image16x14,
        
        /// <remarks/>
        ImageData16x14,
        
        /// <remarks/>
        ImageFile16x14,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType1 {
        
        /// <remarks/>
        DefaultData,
        
        /// <remarks/>
        DefaultString,
        
        /// <remarks/>
        DefaultValue,
        
        /// <remarks/>
        MaxData,
        
        /// <remarks/>
        MaxValue,
        
        /// <remarks/>
        MinData,
        
        /// <remarks/>
        MinValue,
        
        /// <remarks/>
        SubItem,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        DefaultData,
        
        /// <remarks/>
        DefaultString,
        
        /// <remarks/>
        DefaultValue,
        
        /// <remarks/>
        MaxValue,
        
        /// <remarks/>
        MinValue,
    }
}

namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser.EtherCATInfoClass
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DeviceTypeSlotsIdentifyModuleBy {
        
        /// <remarks/>
        ModuleIdent,
        
        /// <remarks/>
        IdentityObjekt,
    }
}

using PELTELOR.ElreVia.Core.Components;
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    #region Enum params_facetTypeParamType

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Because declaration by xsd-tool")]
    public enum params_facetTypeParamType
    {

        int_32,

        int_64,

        @enum,

        blob,

        text,

        float_32,

        float_64,
    }

    #endregion

    #region Enum params_facetTypeParamDisplay_format

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeParamDisplay_format
    {

        @default,

        hex,
    }

    #endregion

    #region Enum params_facetTypeCrc_infoModification

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public enum params_facetTypeCrc_infoModification
    {

        none,

        reflect_input,

        reflect_output,

        reflect_both,
    }

    #endregion

    #region Enum params_facetTypeCrc_infoDirection

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Because declaration by xsd-tool")]
    public enum params_facetTypeCrc_infoDirection
    {

        forward,

        backward,
    }

    #endregion
}

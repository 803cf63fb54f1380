using PELTELOR.ElreVia.Core.Components;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
    #region Enum channelTypeType

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Because declaration by xsd-tool")]
    public enum channelTypeType
    {
        bits,

        @int,

        @uint,

        @float,

        @struct,

        array,
    }

    #endregion
}

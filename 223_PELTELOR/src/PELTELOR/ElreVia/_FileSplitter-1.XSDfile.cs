namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      using System;
      using System.CodeDom.Compiler;
      using System.Xml.Serialization;

      [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
      [SerializableAttribute()]
      [XmlTypeAttribute(AnonymousType = true)]
      public enum channelTypeType
      {
        bits,

        @int,

        @uint,

        @float,

        @struct,

        array
      }

      [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
      [SerializableAttribute()]
      [XmlTypeAttribute(AnonymousType = true)]
      public enum params_facetTypeParamType
      {
        int_32,

        int_64,

        @enum,

        blob,

        text,

        float_32,

        float_64
      }

      [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
      [SerializableAttribute()]
      [XmlTypeAttribute(AnonymousType = true)]
      public enum params_facetTypeCrc_infoModification
      {
        none,

        reflect_input,

        reflect_output,

        reflect_both
      }

      [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
      [SerializableAttribute()]
      [XmlTypeAttribute(AnonymousType = true)]
      public enum params_facetTypeCrc_infoDirection
      {
        forward,

        backward
      }
    }
  }
}

/*
 * Root of a parameter set read or written by XmlSerializer: a list of Parameter entries together
 * with an Identifier attribute.
 */
namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("Parameters")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable]
    public class DDFWrapperParameters
    {
        /// <summary>
        /// Serialized as repeated Parameter elements directly under this element, with no wrapper.
        /// A null list means no entries were read.
        /// </summary>
        private System.Collections.Generic.List<Parameter> parameterField;
        private string identifierField;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public System.Collections.Generic.List<Parameter> ParameterList
        {
            get
            {
                return parameterField;
            }
            set
            {
                parameterField = value;
            }
        }
        /// <summary>
        /// Written as an attribute; it stays null when the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Identifier
        {
            get
            {
                return identifierField;
            }
            set
            {
                identifierField = value;
            }
        }
    }
}

/*
 * Maps an Update element for XmlSerializer, holding a priority attribute and the element's text as
 * the value. It is exposed to other code through IParameterUpdate.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("Update")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [Serializable]
    public class ParameterUpdate : IParameterUpdate
    {
        /// <summary>
        /// A byte, so the priority attribute must be an integer from 0 to 255 for deserialization
        /// to succeed.
        /// </summary>
        private byte priorityField;
        /// <summary>
        /// Taken from the element's inner text; it stays null when the element has no text.
        /// </summary>
        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte Priority
        {
            get
            {
                return this.priorityField;
            }
            set
            {
                this.priorityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}

/*
 * A named, localized text entry: name and language are attributes, and the text is the element
 * content.
 */
using System.Xml.Serialization;
using System.Globalization;

namespace CodeBase.Customization.Serializable
{
    public class OemString
    {
        #region Properties


        private string _language;

        [XmlAttribute]
        public string Name { get; set;}

        [XmlAttribute]
        public string Language
        {
            get { return _language; }
            // Normalized through CultureInfo, so "de-DE" is stored as "de". A null or unrecognized
            // name can throw from the constructor.
            set { _language = new CultureInfo(value).TwoLetterISOLanguageName; }
        }

        [XmlText]
        public string Value { get; set;}
        #endregion

     }
}

/*
 * An XML-serializable text with a neutral value and per-culture translations. A lookup returns the
 * first translation whose Culture matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Utilities.PackageHandler {
    public class LocalizedString {
        public LocalizedString() {
            Localized = new List<LocalizedText>();
        }

        [XmlAttribute("Id")]
        public String Id { get; set; }

        [XmlElement("Neutral")]
        public String NeutralName { get; set; }

        public List<LocalizedText> Localized { get; set; }

        public String GetLocalizedString() {
            return GetLocalizedString( CultureInfo.CurrentUICulture.TwoLetterISOLanguageName );
        }

        public String GetLocalizedString( String culture ) {
            // The match ignores case, so "DE" matches Culture "de". With no match the method
            // returns NeutralName, which may be null.
            var localized= Localized.FirstOrDefault( l => culture.Equals( l.Culture, System.StringComparison.InvariantCultureIgnoreCase ) );
            if ( localized != null ) {
                return localized.Value;
            }
            return NeutralName;
        }
    }
}

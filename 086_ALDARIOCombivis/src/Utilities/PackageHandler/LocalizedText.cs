/*
 * One translation: the Culture attribute paired with the element's text as Value.
 */
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Utilities.PackageHandler {
    public class LocalizedText {
        [XmlAttribute("Culture")]
        public string Culture { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}

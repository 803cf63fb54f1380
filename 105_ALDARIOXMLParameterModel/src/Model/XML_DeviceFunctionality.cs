/*
 * One device functionality entry written as FunctionID and Value attributes; the constructor
 * starts both as empty strings.
 */
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model
{
    public class XML_DeviceFunctionality
    {
        public XML_DeviceFunctionality()
        {
            Value = string.Empty;
            FunctionalityID = string.Empty;
        }
        [XmlAttribute("FunctionID")]
        public string FunctionalityID { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}

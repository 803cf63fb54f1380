/*
 * A task template: all base task settings, plus an Expression element and a maximum-instances
 * attribute kept as text.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemRegularExpression : OemBaseTask
    {
        [XmlAttribute]
        public string MaximumInstances { get; set; }

        public string Expression { get; set; }
    }

}

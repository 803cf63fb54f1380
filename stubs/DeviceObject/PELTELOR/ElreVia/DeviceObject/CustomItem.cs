// Stand-in half of the host's device object plug-in (type CustomItem): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A custom item: an XML element kept with a device or connector, named by the element; its data is the element
    /// (an XML declaration before it is not kept).
    /// </summary>
    internal class CustomItem : ICustomItem
    {
        public CustomItem(string stXml)
        {
            XElement element = XElement.Parse(stXml, LoadOptions.PreserveWhitespace);
            Name = element.Name.LocalName;
            Data = element.ToString(SaveOptions.DisableFormatting);
        }

        public string Name { get; }

        public string Data { get; }
    }
}

// Missing vendor code (Aldario.Common.IoddXmlModel), written for part 086: an IO-Link device description.
using System.Xml.Serialization;

namespace Aldario.Common.IoddXmlModel
{
    /// <summary>
    /// The root of an IO-Link device description file (IODD, IO-Link schema 1.1). Its callers only
    /// load a description; they read none of its elements.
    /// </summary>
    [XmlRoot("IODevice", Namespace = "http://www.io-link.com/IODD/2010/10")]
    public class IODevice
    {
    }
}

// Stand-in of the host (IDE core) type IDeviceDescriptionConverterMessages: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter that keeps the messages of its last import.</summary>
    public interface IDeviceDescriptionConverterMessages
    {
        List<ConverterMessage> Messages { get; }
    }
}

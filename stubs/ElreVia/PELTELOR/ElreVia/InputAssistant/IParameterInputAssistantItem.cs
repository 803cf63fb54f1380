// Stand-in of the host (IDE core) type IParameterInputAssistantItem: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An item that stands for a parameter of a device (or an element of it).</summary>
    public interface IParameterInputAssistantItem : IInputAssistantItem5
    {
        IDataElement DataElement { get; }
    }
}

// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The input assistant of the axis mapping (axes to choose from).</summary>
    public interface IDiaAxisGroupAxisInputAssistant : IDiaAxisGroupInvokeInputAssistant
    {
        IInputAssistantCategory2[] AxisCategories { get; }
    }
}

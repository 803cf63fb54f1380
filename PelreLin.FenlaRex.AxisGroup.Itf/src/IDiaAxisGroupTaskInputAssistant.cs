// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The input assistant of the bus task (tasks to choose from).</summary>
    public interface IDiaAxisGroupTaskInputAssistant : IDiaAxisGroupInvokeInputAssistant
    {
        IInputAssistantCategory[] TaskCategories { get; }
    }
}

// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Shows the input assistant with the given categories; returns the chosen text (null when cancelled).</summary>
    public interface IDiaAxisGroupInvokeInputAssistant
    {
        string InvokeInputAssistant(IInputAssistantCategory[] categories, IWin32Window owner = null);
    }
}

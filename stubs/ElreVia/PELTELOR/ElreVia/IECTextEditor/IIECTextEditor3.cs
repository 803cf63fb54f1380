// Stand-in of the host (IDE core) type IIECTextEditor3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Third version: read-only, flow control, input assistant and line breaks.</summary>
    public interface IIECTextEditor3 : IIECTextEditor2
    {
        bool ReadOnly { get; set; }

        bool FlowControlEnabled { get; set; }

        bool EnableInputAssistant { get; set; }

        bool ControlReturnForNewline { get; set; }
    }
}

// Stand-in of the host (IDE core) type IInputAssistantItemSupportsDocumentation: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An input assistant item with a documentation (and that of its inputs and outputs) for the assistant to show.</summary>
    public interface IInputAssistantItemSupportsDocumentation
    {
        string Documentation { get; }

        IEnumerable<IDocumentationItem> InputsOutputs { get; }
    }
}

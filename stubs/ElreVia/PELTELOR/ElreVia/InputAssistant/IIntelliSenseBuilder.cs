// Stand-in of the host (IDE core) type IIntelliSenseBuilder: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Collects the items of categories for the completion list of an editor.</summary>
    public interface IIntelliSenseBuilder
    {
        IInputAssistantCategory[] Categories { set; }

        IInputAssistantItem[] GetItems(string stFilter, int nProjectHandle, Guid objectGuid);
    }
}

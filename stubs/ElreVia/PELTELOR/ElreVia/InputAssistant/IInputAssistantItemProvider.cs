// Stand-in of the host (IDE core) type IInputAssistantItemProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Gives items for a position of an object.</summary>
    public interface IInputAssistantItemProvider
    {
        IEnumerable<IInputAssistantItem> GetItems(int nProjectHandle, Guid objectGuid);
    }
}

// Stand-in of the host (IDE core) type IInputAssistantItem2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: comment, the completion list of an access path, and a settable selectability.</summary>
    public interface IInputAssistantItem2 : IInputAssistantItem
    {
        string Comment { get; }

        new bool Selectable { set; }

        /// <summary>
        /// Adds to the items (by their names) those that the access path (e.g. "GVL.fb.") reaches through this item:
        /// an empty path or "." adds the item itself.
        /// </summary>
        void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
    }
}

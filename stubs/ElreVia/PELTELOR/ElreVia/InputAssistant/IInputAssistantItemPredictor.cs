// Stand-in of the host (IDE core) type IInputAssistantItemPredictor: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Tells which items may follow a text.</summary>
    public interface IInputAssistantItemPredictor
    {
        IEnumerable<IInputAssistantItemProvider> GetExpectedItemProviders(string stText, out bool bAnySuggestions);
    }
}

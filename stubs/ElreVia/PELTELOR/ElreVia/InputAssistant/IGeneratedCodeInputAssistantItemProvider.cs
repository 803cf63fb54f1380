// Stand-in of the host (IDE core) type IGeneratedCodeInputAssistantItemProvider: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Describes the items of signatures that generated code brings (named by their attribute
    /// generated_intellisense_item): icon, documentation and the provider's name.
    /// </summary>
    public interface IGeneratedCodeInputAssistantItemProvider
    {
        Icon SmallIcon { get; }

        /// <summary>The name of what generated the code, shown as the items' origin.</summary>
        string Provider { get; }

        string GetHtmlDocumentation(string stSignatureName);

        /// <summary>The icon of an item embedded in the generated signature, else null.</summary>
        Icon GetEmbeddedItemIcon(string stItemName, string stSignatureName);

        string GetEmbeddedItemHtmlDocumentation(string stItemName, string stSignatureName);
    }
}

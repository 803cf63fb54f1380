// Stand-in of the host (IDE core) type IInputAssistantItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An item the input assistant offers (a leaf, or a node with items below it).</summary>
    public interface IInputAssistantItem
    {
        string Name { get; }

        /// <summary>The name with the path it is reached by (namespace, instance path).</summary>
        string QualifiedName { get; }

        /// <summary>The type shown beside the name (e.g. of a variable); null when it has none.</summary>
        string Type { get; }

        System.Drawing.Icon Icon { get; }

        /// <summary>Whether the item itself can be chosen (a structuring node cannot).</summary>
        bool Selectable { get; }

        /// <summary>The documentation shown for the item (HTML); null when it has none.</summary>
        string HtmlDocumentation { get; }

        /// <summary>The items below it (none: an empty array).</summary>
        IInputAssistantItem[] GetItems();
    }
}

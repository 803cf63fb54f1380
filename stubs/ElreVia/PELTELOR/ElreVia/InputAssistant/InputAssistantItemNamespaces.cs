// Stand-in of the host (IDE core) type InputAssistantItemNamespaces: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The namespace of an input assistant item, as an extension member so that the implementers of IInputAssistantItem4 need not add it.</summary>
    public static class InputAssistantItemNamespaces
    {
        extension(IInputAssistantItem4 item)
        {
            /// <summary>The namespace the item is qualified with (of an IInputAssistantItem5); null when it has none.</summary>
            public string Namespace
            {
                get { return (item as IInputAssistantItem5)?.Namespace; }
            }
        }
    }
}

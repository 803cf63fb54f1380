// Stand-in of the host (IDE core) type IInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>A category (tab) of the input assistant.</summary>
    public interface IInputAssistantCategory
    {
        /// <summary>The category's name, shown as its page in the input assistant.</summary>
        string Name { get; }

        /// <summary>True when the items can be shown as a tree.</summary>
        bool EnableStructuredView { get; }

        /// <summary>The items offered for the object of the project (as a tree when bStructuredView is true).</summary>
        IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, System.Guid objectGuid);
    }
}

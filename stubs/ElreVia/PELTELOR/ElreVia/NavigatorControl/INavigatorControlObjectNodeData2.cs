// Stand-in of the host (IDE core) type INavigatorControlObjectNodeData2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator row with the messages of its object and of its children.</summary>
    public interface INavigatorControlObjectNodeData2 : INavigatorControlObjectNodeData
    {
        IEnumerable<IAssociatedMessage> AssociatedMessages { get; }

        /// <summary>The most important message of a child object, or null.</summary>
        IAssociatedMessage ReferenceSubMessage { get; }
    }
}

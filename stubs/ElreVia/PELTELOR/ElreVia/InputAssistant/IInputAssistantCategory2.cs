// Stand-in of the host (IDE core) type IInputAssistantCategory2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: the settings of the category, whether it is empty and whether its items come sorted.</summary>
    public interface IInputAssistantCategory2 : IInputAssistantCategory
    {
        bool GetFlag(CategoryFlags cfFlag);

        void SetFlag(CategoryFlags cfFlag, bool bSetTrue);

        /// <summary>Whether the category has no items for the object (the input assistant then does not show it).</summary>
        bool IsEmpty(int nProjectHandle, Guid objectGuid);

        /// <summary>Whether its items come in the order to show (else the input assistant sorts them by name).</summary>
        bool Sorted { get; }
    }
}

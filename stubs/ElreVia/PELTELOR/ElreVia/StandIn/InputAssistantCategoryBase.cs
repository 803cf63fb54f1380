// Stand-in of the host (IDE core) type InputAssistantCategoryBase: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The common part of the stand-in's input assistant categories (those of plug-ins no part holds, e.g. the visualizations).</summary>
    public abstract class InputAssistantCategoryBase : IInputAssistantCategory2
    {
        CategoryFlags _flags;

        public string Name { get; set; }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return (_flags & cfFlag) == cfFlag;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            _flags = bSetTrue ? _flags | cfFlag : _flags & ~cfFlag;
        }

        public abstract IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid);

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            IInputAssistantItem[] items = GetItems(false, nProjectHandle, objectGuid);
            return items == null || items.Length == 0;
        }

        /// <summary>The input assistant sorts the items by name.</summary>
        public bool Sorted
        {
            get { return false; }
        }
    }
}

// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A snapshot of DTM list items (read as a collection or as an array).</summary>
    public class DTMListItemCollection : ReadOnlyCollection<IDTMListItem>
    {
        public DTMListItemCollection(IList<IDTMListItem> items)
            : base(items)
        {
        }

        public static implicit operator IDTMListItem[](DTMListItemCollection items)
        {
            return items == null ? null : items.ToArray();
        }
    }
}

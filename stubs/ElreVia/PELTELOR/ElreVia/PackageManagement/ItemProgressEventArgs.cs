// Stand-in of the host (IDE core) type ItemProgressEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>The installation went on to the next item (file, device description, ...).</summary>
    public class ItemProgressEventArgs : EventArgs
    {
        public ItemProgressEventArgs(int totalItems, int finishedItems, string currentItem)
        {
            TotalItems = totalItems;
            FinishedItems = finishedItems;
            CurrentItem = currentItem;
        }

        public int TotalItems { get; }

        public int FinishedItems { get; }

        public string CurrentItem { get; }
    }
}

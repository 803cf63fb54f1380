// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.ObjectModel;

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The record of the frame's DTM catalogue (as XML) and its icons.</summary>
    public interface IDTMCatalogRecord2 : IDBRecord2, IDisposable
    {
        string Load();

        void Save(string xmlDTMCatalog);

        void ClearAllIcons();

        ReadOnlyCollection<DTMCatalogIcon> LoadIcons();

        void SaveIcons(ReadOnlyCollection<DTMCatalogIcon> icons);
    }
}

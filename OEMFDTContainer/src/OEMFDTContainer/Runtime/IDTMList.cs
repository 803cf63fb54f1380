// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using Fdt.Frame.ImportExport;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTMs of a frame project, by their ids.</summary>
    public interface IDTMList : System.Collections.Generic.IEnumerable<IDTMListItem>
    {
        IDTMListItem this[string dtmId] { get; }

        int Count();

        /// <summary>Events of the DTMs of the list (state changes, transfers, functions).</summary>
        DTMListEvents Events { get; }

        /// <summary>Adds a DTM of the type (not instantiated yet); its list item.</summary>
        IDTMListItem AddDtm(TypeInfoProvider typeInfoProvider);

        /// <summary>Adds a DTM from exported data (type and data set).</summary>
        IDTMListItem ImportDTM(DtmNode dtmNode);

        /// <summary>The type and data of the DTM, to be imported again.</summary>
        DtmNode ExportDTM(string dtmId);

        /// <summary>The type of the DTM that exported data describes.</summary>
        TypeInfoProvider GetTypeInfoProvider(DtmNode dtmNode);

        void RemoveDTM(string dtmId, bool bForced);

        /// <summary>Releases the DTM's instance (its data is saved first when asked).</summary>
        void DisposeDTM(string dtmId, bool bSave, bool bForced);

        /// <summary>The DTMs that are instantiated.</summary>
        DTMListItemCollection GetRunningItems();
    }
}

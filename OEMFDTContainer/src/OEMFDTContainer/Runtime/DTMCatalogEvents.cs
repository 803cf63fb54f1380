// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The events of a catalogue update.</summary>
    public class DTMCatalogEvents
    {
        public event DTMCatalogUpdatedEventHandler Updated;

        public event ProgressEventHandler Progress;

        public event DTMCatalogFoundDtmEventHandler FoundDtm;

        internal void RaiseUpdated(object sender, string resultMessage)
        {
            DTMCatalogUpdatedEventHandler handler = Updated;
            if (handler != null)
                handler(sender, resultMessage);
        }

        internal void RaiseProgress(object sender, ProgressEventArgs args)
        {
            ProgressEventHandler handler = Progress;
            if (handler != null)
                handler(sender, args);
        }

        internal void RaiseFoundDtm(object sender, FoundDtmEventArgs args)
        {
            DTMCatalogFoundDtmEventHandler handler = FoundDtm;
            if (handler != null)
                handler(sender, args);
        }
    }
}

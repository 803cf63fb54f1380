// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>A change a DTM reports for the audit trail.</summary>
    public class AuditTrailEvent
    {
        public AuditTrailEvent(string dtmId, string description)
        {
            DtmId = dtmId;
            Description = description;
        }

        public string DtmId { get; private set; }

        public string Description { get; private set; }
    }
}

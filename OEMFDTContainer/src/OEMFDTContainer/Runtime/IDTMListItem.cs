// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A DTM of a frame project, instantiated or not.</summary>
    public interface IDTMListItem
    {
        string DTMID { get; }

        TypeInfoProvider DTMTypeInfo { get; }

        DTMStateEnum DTMState { get; }

        /// <summary>Instantiates the DTM (when it is not yet) and hands out a proxy of it.</summary>
        IDTMProxy OpenDTM();
    }
}

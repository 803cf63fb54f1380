// Stand-in of the host (IDE core) type KindOfCall: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a POU is called.</summary>
    public enum KindOfCall
    {
        InternalCall,
        ExternalCall,
        IndirectCall,
        VirtualCall
    }
}

// Stand-in of the host (IDE core) type CustomParameterType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The values of the DTM page that an additional control is told about.</summary>
    public enum CustomParameterType
    {
        Address
    }
}

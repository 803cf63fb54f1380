// Stand-in of the host (IDE core) type IUnresolvedUnboundPlaceholderDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Describes a library placeholder that no library resolves (a message about it carries this).</summary>
    public interface IUnresolvedUnboundPlaceholderDescription
    {
        /// <summary>The name of the placeholder.</summary>
        string Placeholdername { get; }
    }
}

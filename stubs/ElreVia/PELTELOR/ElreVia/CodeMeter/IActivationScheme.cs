// Stand-in of the host (IDE core) type IActivationScheme: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A way a licence of a ticket is activated.</summary>
    public interface IActivationScheme
    {
        string CmActId { get; }
    }
}

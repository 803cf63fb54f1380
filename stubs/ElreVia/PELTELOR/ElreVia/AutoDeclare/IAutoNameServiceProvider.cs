// Stand-in of the host (IDE core) type IAutoNameServiceProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Gives the instance name service (the spelling of the member is the host's).</summary>
    public interface IAutoNameServiceProvider
    {
        IAutoNameService AutoNameSerice { get; }
    }
}

// Stand-in of the host (IDE core) type ICommandManager10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Tenth face of the command manager. (Members are added as parts need them.)</summary>
    public interface ICommandManager10 : ICommandManager7
    {
    }
}

// Stand-in of the host (IDE core) type ICommandManager12: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager12 : ICommandManager11
    {
        /// <summary>Whether the command with the type guid exists and is enabled.</summary>
        bool GetCommandEnabled(System.Guid commandGuid);
    }
}

// Stand-in of the host (IDE core) type IProjectStructure6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectStructure6 : IProjectStructure
    {
        /// <summary>Raised after nodes were added, removed or renamed.</summary>
        event System.EventHandler<PSChangedEventArgs> Changed;
    }
}

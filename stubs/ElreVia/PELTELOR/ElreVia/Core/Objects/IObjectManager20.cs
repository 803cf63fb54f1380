// Stand-in of the host (IDE core) type IObjectManager20: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Newer face of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager20 : IObjectManager13
    {
        /// <summary>Raised before a new project is created.</summary>
        event ProjectCreatingEventHandler ProjectCreating;
    }
}

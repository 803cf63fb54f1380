// Stand-in of the host (IDE core) type IObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project. (Members are added as parts need them.)</summary>
    public interface IObject : IArchivable
    {
        /// <summary>The object's place in its project (set by the object manager).</summary>
        IMetaObject MetaObject { get; set; }
    }
}

// Stand-in of the host (IDE core) type ITaggedServiceWriter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A request to a controller: a service group and command with a tree of tags (it is also the top <see cref="IComplexNodeWriter"/>).</summary>
    public interface ITaggedServiceWriter : IComplexNodeWriter
    {
    }
}

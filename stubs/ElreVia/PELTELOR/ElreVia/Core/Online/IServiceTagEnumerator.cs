// Stand-in of the host (IDE core) type IServiceTagEnumerator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Goes through the tags of a reply or of a complex tag.</summary>
    public interface IServiceTagEnumerator
    {
        IServiceTagReader Current { get; }

        bool MoveNext();
    }
}

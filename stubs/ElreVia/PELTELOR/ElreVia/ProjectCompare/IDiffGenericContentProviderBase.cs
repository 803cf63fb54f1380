// Stand-in of the host (IDE core) type IDiffGenericContentProviderBase: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>What the generic diff asks of a content provider (also of one of a part of the tree): the taking over of single differences.</summary>
    public interface IDiffGenericContentProviderBase
    {
        bool CanAcceptSingle(IDiffGenericNodePair selection);

        /// <summary>Takes the difference over (or back); true when the children of the row are taken over with it.</summary>
        bool AcceptSingle(IDiffGenericNodePair selection);

        /// <summary>Differences have been taken over and not written yet.</summary>
        bool IsDirty();
    }
}

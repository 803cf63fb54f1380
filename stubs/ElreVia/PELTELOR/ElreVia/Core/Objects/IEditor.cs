// Stand-in of the host (IDE core) type IEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An editor of an object. Implemented by many parts: a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IEditor
    {
        /// <summary>Writes the editor's changes to its object; with <paramref name="bCommit"/> the change is final (undo step closed).</summary>
        void Save(bool bCommit);

        /// <summary>The object the editor shows.</summary>
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        /// <summary>The object the editor shows, as it is read.</summary>
        IMetaObject GetObjectToRead();

        /// <summary>The object the editor shows, to be changed.</summary>
        IMetaObject GetObjectToModify();
    }
}

// Stand-in of the host (IDE core) type IObjectManager6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Newer face of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager6 : IObjectManager2
    {
        event ProjectLoadFinishedEventHandler ProjectLoadFinished;

        /// <summary>Whether the meta object was got to be modified (and not yet set back).</summary>
        bool IsObjectToModify(IMetaObject metaObject);

        /// <summary>Writes the object (name, guid, properties to the meta stream; the object to the object stream, with the archive writer of the guid).</summary>
        void ExportObject(int nProjectHandle, System.Guid objectGuid, System.IO.Stream metaStream, System.IO.Stream objectStream, System.Guid archiveWriterGuid);

        /// <summary>Reads an object that ExportObject wrote (with the archive reader of the guid); it is not added to a project.</summary>
        void ImportObject(System.IO.Stream metaStream, System.IO.Stream objectStream, System.Guid archiveReaderGuid, ref System.Guid factoryGuid, ref System.Guid objectGuid, ref IObject objectInstance, ref string stName, ref IObjectProperty[] properties);
    }
}

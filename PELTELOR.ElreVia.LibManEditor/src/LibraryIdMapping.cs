// Missing code of part 141 (library manager editor), written for this build: the ids positions are given in.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Translates between the ids of the references as the editor's tree knows them (unique ids) and the ids positions are
    /// given in (static ids: kept by the object). The library manager object gives each reference one id for both, so
    /// the mapping is one to one.
    /// </summary>
    internal class LibraryIdMapping
    {
        readonly ILibManObject9 _libManObject;

        public LibraryIdMapping(ILibManObject9 libManObject)
        {
            _libManObject = libManObject;
        }

        public long GetStaticIdByUniqueId(long nUniqueId)
        {
            return nUniqueId;
        }

        public long GetUniqueIdByStaticId(long nStaticId)
        {
            return nStaticId;
        }
    }
}

// Stand-in of the host (IDE core) type IMetaObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project with its place in the project (read or modify copy). Implemented by parts (079): members added here must be there too.</summary>
    public interface IMetaObject : IReadObject2, IScannedObject, IMetaObjectStub, IArchivable, IObjectHandle
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        IObject Object { get; }

        string Name { get; }

        Guid ParentObjectGuid { get; }

        Guid[] SubObjectGuids { get; }

        /// <summary>Whether this is the copy handed out to be changed.</summary>
        bool IsToModify { get; }
    }
}

// Stand-in of the host (IDE core) type IObjectManagerUtilities: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>Helpers over the object manager (a system instance).</summary>
    public interface IObjectManagerUtilities
    {
        /// <summary>The application's name qualified by its parent objects, e.g. Device.Plc Logic.Application.</summary>
        string GetFullApplicationName(IMetaObjectStub application);

        /// <summary>The stubs of the objects of the type (or implementing it) below the parent (Guid.Empty: in the whole project), at any depth.</summary>
        IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent);

        /// <summary>The objects of the project whose object is a <paramref name="typeToFind"/>, anywhere in it.</summary>
        IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind);

        /// <summary>The objects (to read) of the type (or implementing it) in the project.</summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind);

        /// <summary>The nearest parent of the object whose object is of the type (or implements it); null when none is.</summary>
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type typeToFind);
    }
}

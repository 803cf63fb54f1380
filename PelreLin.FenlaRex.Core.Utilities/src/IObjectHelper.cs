// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Adds objects to the project and finds their parents and hosts.</summary>
    public interface IObjectHelper
    {
        Guid AddObject(IObject obj, Guid parentGuid, string name, int index);
        bool IsExcludedFromBuild(IMetaObject metaObj);
        Guid GetParentGuid(int projectHandle, Guid objGuid);
        IMetaObjectStub GetHost(Guid masterGuid);
    }
}

// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Finds and walks the project's objects for the axis group code (ancestors, children, axes, parameters).</summary>
    public interface IDiaObjectHelperProvider
    {
        IEnumerable<IMetaObjectStub> EnumAncestors(IMetaObjectStub mos);
        IMetaObjectStub GetStub(int nProjHandle, Guid gdObj);
        IMetaObjectStub FindObjByName(int nProj, Guid guidApp, string stObjName);
        IMetaObjectStub FindRootDevice(IMetaObjectStub mos);
        void OpenEditorView(IMetaObjectStub metaObject);
        bool IsAxisDevice(IMetaObjectStub mos);
        IEnumerable<IMetaObjectStub> EnumDescendants(int nProj, Guid gdObj);
        T FindParentObjectOfType<T>(int nProjHandle, Guid gdObj);
        IMetaObjectStub FindParentObjectStubOfType<T>(int nProj, Guid gdObj);
        T ObtainTarget<T>(IMetaObjectStub mos);
        bool HasType<T>(IMetaObjectStub mos);
        IEnumerable<T> AllObjects<T>(int nProj);
        IEnumerable<IMetaObjectStub> AllObjectStubs(int nProj);
        IEnumerable<T> SubObjects<T>(int nProj, Guid gdParent);
        IEnumerable<IMetaObjectStub> SubObjectStubs(int nProj, Guid gdObj);
        bool HasName(string stName, IMetaObjectStub mos);
        IEnumerable<IMetaObjectStub> EnumTreeTaskObj<T>(IMetaObjectStub root);
        bool HasObjType<T>(IMetaObjectStub mos);
        IEnumerable<IMetaObjectStub> EnumTree(IMetaObjectStub root);
        IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos);
        IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds);
        IDiaParameterValue FindParam(IDiaAxisGroupObject ag, uint Id);
    }
}

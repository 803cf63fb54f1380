// Stand-in of the host (IDE core) type IObjectRelationshipCheckProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A plug-in asked whether an object may be placed below a parent object.</summary>
    public interface IObjectRelationshipCheckProvider
    {
        void CheckParentObjectAcceptance(int nProjectHandle, IObject obj, IObject parentObject, out bool bHandled, out bool bAcceptable);

        void CheckParentObjectAcceptance(int nProjectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int nIndex, out bool bHandled, out bool bAcceptable);

        void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool bHandled, out int nResult);
    }
}

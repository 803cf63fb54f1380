// Written for this build: the helpers of the SFC editor that its reference collector uses (the part's own Common
// class was not shipped), with only those members.
namespace PELTELOR.ElreVia.SFCEditor
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.SFCObject;

    static class Common
    {
        /// <summary>The trimmed text of the attribute (the name it gives), or null when it has none.</summary>
        public static string GetIdentifier(ISFCAttribute attribute)
        {
            if (attribute == null || attribute.Value == null || attribute.Value.Value == null)
                return null;
            return attribute.Value.Value.Trim();
        }

        /// <summary>The object that implements the transition named by the attribute (see FindSubObject).</summary>
        public static IMetaObjectStub GetTransitionSubObject(int nProjectHandle, Guid guidOwner, ISFCAttribute transitionName)
        {
            return FindSubObject(nProjectHandle, guidOwner, transitionName);
        }

        /// <summary>The object that implements the action named by the attribute (see FindSubObject).</summary>
        public static IMetaObjectStub GetActionSubObject(int nProjectHandle, Guid guidOwner, ISFCAttribute actionName)
        {
            return FindSubObject(nProjectHandle, guidOwner, actionName);
        }

        /// <summary>True when the transition object is embedded in a chart's object (it is one of its sub-objects).</summary>
        public static bool IsTransitionObjectEmbedded(IMetaObjectStub mos)
        {
            return mos.ParentObjectGuid != Guid.Empty;
        }

        /// <summary>True when the action object is embedded in a chart's object (it is one of its sub-objects).</summary>
        public static bool IsActionObjectEmbedded(IMetaObjectStub mos)
        {
            return mos.ParentObjectGuid != Guid.Empty;
        }

        /// <summary>
        /// The sub-object of the owner with the name (IEC names ignore case); else a top-level object of the project with
        /// that name (an action or transition written as a POU of its own); else null.
        /// </summary>
        static IMetaObjectStub FindSubObject(int nProjectHandle, Guid guidOwner, ISFCAttribute name)
        {
            string stName = GetIdentifier(name);
            if (string.IsNullOrEmpty(stName))
                return null;
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            if (objectMgr.ExistsObject(nProjectHandle, guidOwner))
            {
                IMetaObjectStub sub = objectMgr.GetMetaObjectStub(nProjectHandle, guidOwner).SubObjectGuids
                    .Select(guid => objectMgr.GetMetaObjectStub(nProjectHandle, guid))
                    .FirstOrDefault(mos => string.Equals(mos.Name, stName, StringComparison.OrdinalIgnoreCase));
                if (sub != null)
                    return sub;
            }
            return objectMgr.GetAllObjects(nProjectHandle, stName)
                .Select(guid => objectMgr.GetMetaObjectStub(nProjectHandle, guid))
                .FirstOrDefault(mos => mos.ParentObjectGuid == Guid.Empty);
        }
    }
}

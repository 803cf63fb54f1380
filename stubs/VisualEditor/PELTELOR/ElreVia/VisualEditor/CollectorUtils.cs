// Stand-in half of the host's visual editor plug-in (type CollectorUtils): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Finds the applications of a project and the visualizations of an application.</summary>
    internal static class CollectorUtils
    {
        public static IMetaObjectStub[] GetAllProjectApplications(int nProjectHandle)
        {
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                .Select(guid => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid))
                .Where(mos => typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                .ToArray();
        }

        /// <summary>The visualizations below the application (through folders, not into a sub-application).</summary>
        public static IMetaObjectStub[] GetAllToplevelVisualizations(int nProjectHandle, Guid applicationGuid)
        {
            var result = new List<IMetaObjectStub>();
            CollectVisualizations(nProjectHandle, applicationGuid, result);
            return result.ToArray();
        }

        static void CollectVisualizations(int nProjectHandle, Guid parentGuid, List<IMetaObjectStub> result)
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentGuid).SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    result.Add(mos);
                else if (!typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    CollectVisualizations(nProjectHandle, guid, result);
            }
        }

        /// <summary>The application the object lies in, or null when it lies in none.</summary>
        public static IMetaObjectStub GetParentApplicationIf(int nProjectHandle, Guid objectGuid)
        {
            for (Guid guid = objectGuid; guid != Guid.Empty; )
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return mos;
                guid = mos.ParentObjectGuid;
            }
            return null;
        }
    }
}

// Stand-in of the host (IDE core) type VisualObjectSearchAlgorithms: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The stand-in's search for visualizations: by name (ignoring case) among the visualization objects of
    /// the project; with a context object, the one in its application, else one outside any application.
    /// There are no namespaces: the path of a visualization is its name; a dotted path (namespace.name) that names
    /// none is found by its last component, in the project, else in the other open projects (the libraries).
    /// </summary>
    [TypeGuid("{5C2E7A91-3B4D-4F68-A1E2-9D0B8C7F6E53}")]
    public class VisualObjectSearchAlgorithms : IVisualObjectSearchAlgorithms2
    {
        public bool FindVisualization(string stVisualization, int nProjectHandle, Guid contextGuid, out int nFoundProjectHandle, out Guid foundGuid)
        {
            if (Find(stVisualization, nProjectHandle, contextGuid, out nFoundProjectHandle, out foundGuid) || stVisualization == null || stVisualization.IndexOf('.') < 0)
                return nFoundProjectHandle >= 0;
            string stName = stVisualization.Substring(stVisualization.LastIndexOf('.') + 1);
            if (Find(stName, nProjectHandle, contextGuid, out nFoundProjectHandle, out foundGuid))
                return true;
            foreach (IProject library in SystemInstances.Engine.Projects.Projects.Where(p => p.Handle != nProjectHandle))
                if (Find(stName, library.Handle, Guid.Empty, out nFoundProjectHandle, out foundGuid))
                    return true;
            return false;
        }

        bool Find(string stVisualization, int nProjectHandle, Guid contextGuid, out int nFoundProjectHandle, out Guid foundGuid)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            Guid contextApp = contextGuid == Guid.Empty ? Guid.Empty : ApplicationOf(nProjectHandle, contextGuid);
            var candidates = objectMgr.GetAllObjects(nProjectHandle)
                .Select(guid => objectMgr.GetMetaObjectStub(nProjectHandle, guid))
                .Where(mos => typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) && string.Equals(mos.Name, stVisualization, StringComparison.OrdinalIgnoreCase))
                .ToArray();
            IMetaObjectStub found = contextApp == Guid.Empty ? candidates.FirstOrDefault()
                : candidates.FirstOrDefault(mos => ApplicationOf(nProjectHandle, mos.ObjectGuid) == contextApp)
                    ?? candidates.FirstOrDefault(mos => ApplicationOf(nProjectHandle, mos.ObjectGuid) == Guid.Empty);
            nFoundProjectHandle = found == null ? -1 : nProjectHandle;
            foundGuid = found == null ? Guid.Empty : found.ObjectGuid;
            return found != null;
        }

        public string GetVisualizationPathWithContext(int nProjectHandle, Guid visualizationGuid, int nContextProjectHandle, Guid contextGuid)
        {
            return SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, visualizationGuid).Name;
        }

        /// <summary>The application the object lies in (Guid.Empty: none).</summary>
        static Guid ApplicationOf(int nProjectHandle, Guid objectGuid)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            for (Guid guid = objectGuid; guid != Guid.Empty; )
            {
                IMetaObjectStub mos = objectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return guid;
                guid = mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }
    }
}

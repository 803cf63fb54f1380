// Stand-in of the host (IDE core) type StructuredViews: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Members of the host's IStructuredView that the stand-in's interface leaves out.</summary>
    public static class StructuredViews
    {
        extension(IStructuredView view)
        {
            /// <summary>Adds the object at the top of the view's project; returns its node. A folder gets its folders property (and belongs to the view).</summary>
            public ISVNode AddObject(Guid objectGuid, IObject obj, string stName)
            {
                var structure = Structure(view);
                if (structure == null)
                    throw new NotSupportedException("Only the project's structured views take objects.");
                if (obj is IFolderObject folder && folder.StructuredViewGuid == Guid.Empty)
                    folder.StructuredViewGuid = view.StructuredViewGuid;
                Guid guid = SystemInstances.ObjectMgr.AddObject(structure.ProjectHandle, Guid.Empty, objectGuid, obj, stName, -1);
                if (obj is IFolderObject)
                    SystemInstances.ObjectMgr.GetObjectToRead(structure.ProjectHandle, guid).AddProperty(new PELTELOR.ElreVia.StandIn.SVFoldersProperty(Guid.Empty));
                return view.GetNode(guid);
            }

            /// <summary>The handle of the view's project.</summary>
            public int ProjectHandle
            {
                get
                {
                    var structure = Structure(view);
                    if (structure == null)
                        throw new NotSupportedException("Only the project's structured views belong to a project.");
                    return structure.ProjectHandle;
                }
            }
        }

        /// <summary>The structure of the project the view shows (the stand-in's devices and POUs views are over it).</summary>
        static IProjectStructure Structure(IStructuredView view)
        {
            return (view as PELTELOR.ElreVia.StandIn.StructuredView)?.Structure ?? view as IProjectStructure;
        }
    }
}

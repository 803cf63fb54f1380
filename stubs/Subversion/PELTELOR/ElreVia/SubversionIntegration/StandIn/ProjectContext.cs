// Stand-in of the host's Subversion integration plug-in (type ProjectContext): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>An open project with its working copy and the repository its working copy comes from.</summary>
    public class ProjectContext
    {
        public ProjectContext(IProject project, WorkingCopy wc)
        {
            Project = project;
            WorkingCopy = wc;
            Repository = LocalRepository.Open(wc.Url, out string stPath);
            RepositoryPath = stPath;
        }

        public IProject Project { get; }

        public int Handle => Project.Handle;

        public WorkingCopy WorkingCopy { get; }

        public LocalRepository Repository { get; }

        /// <summary>The path of the project inside the repository.</summary>
        public string RepositoryPath { get; }

        /// <summary>The guids of the project's objects, parents before children.</summary>
        public IList<Guid> ObjectGuids
        {
            get
            {
                var result = new List<Guid>();
                foreach (IPSNode node in SystemInstances.ObjectMgr.GetProjectStructure(Handle).GetNodes())
                    AddNodes(node, result);
                foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(Handle))
                    if (!result.Contains(guid))
                        result.Add(guid);
                return result;
            }
        }

        static void AddNodes(IPSNode node, List<Guid> result)
        {
            result.Add(node.ObjectGuid);
            foreach (IPSNode child in node.GetNodes())
                AddNodes(child, result);
        }

        public bool Exists(Guid objectGuid) => SystemInstances.ObjectMgr.ExistsObject(Handle, objectGuid);

        /// <summary>The objects of the project at the revision of the repository.</summary>
        public Dictionary<Guid, byte[]> RepositoryObjects(long nRevision, Uri url = null)
        {
            string stPath = RepositoryPath;
            LocalRepository repository = Repository;
            if (url != null)
                repository = LocalRepository.Open(url, out stPath);
            return WorkingCopy.ObjectsOf(repository.ReadTree(stPath, nRevision));
        }

        /// <summary>The URL of the object's data file.</summary>
        public Uri ObjectUrl(Guid objectGuid) => Repository.UrlOf(WorkingCopy.ObjectPath(RepositoryPath, objectGuid));
    }
}

// Written for this build: the search of the namespaces under which an application reaches its libraries, which
// 154's namespace mapping tables use (the part's NamespacesSearcher was not shipped).
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// Walks the library references of an application: the library managers of the root project that serve it
    /// (the one at the top level and the one below the application), their references and the dependencies of
    /// these. A library referenced under "A" whose dependency is referenced under "B" is reached under "A.B";
    /// the project of a library is the loaded project with the library's path. One project reached on several
    /// ways has several namespaces.
    /// </summary>
    class NamespacesSearcher
    {
        internal IEnumerable<string> GetAllNamespacesFromProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
        {
            List<string> namespaces;
            if (Search(rootProjectHandle, searchApplication, new[] { projectHandleToSearchFor }).TryGetValue(projectHandleToSearchFor, out namespaces))
                return namespaces;
            return new string[0];
        }

        internal Dictionary<int, List<Namespace>> GetAllNamespacesFromProjects(int rootProjectHandle, Guid searchApplication, List<int> projectHandlesToSearchFor)
        {
            return Search(rootProjectHandle, searchApplication, projectHandlesToSearchFor)
                .ToDictionary(kv => kv.Key, kv => kv.Value.Select(st => new Namespace(st)).ToList());
        }

        static Dictionary<int, List<string>> Search(int rootProjectHandle, Guid searchApplication, ICollection<int> projectHandlesToSearchFor)
        {
            var found = new Dictionary<int, List<string>>();
            IProject[] projects = APEnvironment.Engine.Projects.Projects;
            foreach (ILibManObject libMan in GetLibMans(rootProjectHandle, searchApplication))
            {
                foreach (ILibManItem item in libMan.GetAllLibraries(false))
                {
                    Walk(item, null, new HashSet<string>(StringComparer.OrdinalIgnoreCase), projects, projectHandlesToSearchFor, found);
                }
            }
            return found;
        }

        static IEnumerable<ILibManObject> GetLibMans(int nProjectHandle, Guid searchApplication)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            foreach (Guid objectGuid in objectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType)
                    && (stub.ParentObjectGuid == Guid.Empty || stub.ParentObjectGuid == searchApplication))
                {
                    yield return (ILibManObject)objectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
                }
            }
        }

        /// <summary>
        /// Notes the namespace of the item for its project, when that is searched for, and goes on with its
        /// dependencies. A library not loaded (no path) is passed by; one met again on its own way (a cycle) too.
        /// </summary>
        static void Walk(ILibManItem item, string stOuterNamespace, HashSet<string> pathsOnTheWay, IProject[] projects, ICollection<int> projectHandlesToSearchFor, Dictionary<int, List<string>> found)
        {
            if (item.Path == null || !pathsOnTheWay.Add(item.Path))
                return;

            string stNamespace = stOuterNamespace == null ? item.Namespace : stOuterNamespace + "." + item.Namespace;
            IProject project = projects.FirstOrDefault(pro => string.Equals(pro.Path, item.Path, StringComparison.OrdinalIgnoreCase));
            if (project != null && projectHandlesToSearchFor.Contains(project.Handle))
            {
                List<string> namespaces;
                if (!found.TryGetValue(project.Handle, out namespaces))
                    found.Add(project.Handle, namespaces = new List<string>());
                // IEC names ignore case: the same way written twice is one namespace.
                if (!namespaces.Contains(stNamespace, StringComparer.OrdinalIgnoreCase))
                    namespaces.Add(stNamespace);
            }

            foreach (ILibManItem dependency in item.GetDependencies())
            {
                Walk(dependency, stNamespace, pathsOnTheWay, projects, projectHandlesToSearchFor, found);
            }
            pathsOnTheWay.Remove(item.Path);
        }
    }
}

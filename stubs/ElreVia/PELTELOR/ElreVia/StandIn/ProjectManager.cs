// Stand-in of the host (IDE core) type ProjectManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The projects of the stand-in engine, held in memory.</summary>
    internal class ProjectManager : IProjects5, IProjects4, IProjects2
    {
        readonly List<Project> _projects = new List<Project>();
        int _nNextHandle = 1;

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        /// <summary>The stand-in imports no projects: never raised.</summary>
        public event ProjectImportedEventHandler ProjectImported { add { } remove { } }

        public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        /// <summary>Raised before the primary project changes (by opening, creating or closing a primary project).</summary>
        public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        public IProject CreateProject(string stLocation, string stName, params Guid[] attributes)
        {
            string stPath = ProjectFilePath(stLocation, stName);
            (ComponentManager.Singleton.TryGetSystemInstance<Core.Objects.IObjectManager>() as ObjectManager)?.RaiseProjectCreating(stPath);
            return CreateProject(stPath, attributes);
        }

        /// <summary>
        /// The file of a project named in a folder: the name is a project name (".project" is added) or already a
        /// file name of a project or library (callers that open a library as a project pass its file name).
        /// </summary>
        static string ProjectFilePath(string stLocation, string stName)
        {
            string stExtension = System.IO.Path.GetExtension(stName) ?? string.Empty;
            bool bFileName = stExtension.Equals(".project", StringComparison.OrdinalIgnoreCase)
                || stExtension.Equals(".library", StringComparison.OrdinalIgnoreCase)
                || stExtension.StartsWith(".compiled-library", StringComparison.OrdinalIgnoreCase);
            return System.IO.Path.Combine(stLocation, bFileName ? stName : stName + ".project");
        }

        /// <summary>
        /// Opens the project file. The objects it holds are read before the project becomes the primary one (the
        /// switch is raised after the load), so the switch's handlers find them (044's handler finds the archive
        /// object of 048 that the project holds and adds no second one). The object manager raises ObjectLoaded for
        /// each object read and ProjectLoaded; ProjectLoadFinished follows the switch.
        /// </summary>
        public IProject OpenProject(string stPath, params Guid[] attributes)
        {
            IProject oldPrimary = PrimaryProject;
            Project project = null;
            var objectManager = (ObjectManager)SystemInstances.ObjectMgr;
            try
            {
                objectManager.LoadProject(stPath, () => (project = NewProject(stPath, attributes)).Handle);
            }
            finally
            {
                if (project != null && project.Primary)
                    RaisePrimaryProjectSwitched(oldPrimary, project);
            }
            objectManager.RaiseProjectLoadFinished(project.Handle);
            return project;
        }

        /// <summary>Opens the project; the stand-in has no library or device updates to check for.</summary>
        public IProject OpenProject(string stPath, bool bCheckForUpdates, Guid[] attributes)
        {
            return OpenProject(stPath, attributes);
        }

        /// <summary>A project made from the source's root objects (and the objects below them); nothing is read from a file.</summary>
        public IProject CreateProject(string stLocation, string stName, string stProfileName, Profile profile, IProjectSource source, Guid[] attributes)
        {
            IProject project = CreateProject(ProjectFilePath(stLocation, stName), attributes);
            if (source != null)
            {
                foreach (IProjectSourceNode node in source.RootObjects)
                    AddSourceObject(project.Handle, Guid.Empty, node);
                // A snapshot's source asks to take an object over before the object changes in its own project: the
                // stand-in copied every object when it made the project, so nothing is left to take.
                var snapshotSource = source as ProjectCompare.ISnapshotProjectSource;
                if (snapshotSource != null)
                    snapshotSource.ObjectTakeOverRequired += (sender, e) => { };
            }
            return project;
        }

        /// <summary>Adds the source's object with its guid and name, then the objects below it.</summary>
        static void AddSourceObject(int nProjectHandle, Guid parentGuid, IProjectSourceNode node)
        {
            Core.Objects.IObject obj = node.GetObject();
            if (obj == null)
                return;
            Guid objectGuid = node.ObjectGuid == Guid.Empty ? Guid.NewGuid() : node.ObjectGuid;
            SystemInstances.ObjectMgr.AddObject(nProjectHandle, parentGuid, objectGuid, obj, node.Name ?? node.ObjectType.Name, -1);
            foreach (Core.Objects.IVirtualPSNode child in node.ChildNodes ?? new Core.Objects.IVirtualPSNode[0])
            {
                var childNode = child as IProjectSourceNode;
                if (childNode != null)
                    AddSourceObject(nProjectHandle, objectGuid, childNode);
            }
        }

        /// <summary>The open project with the file (paths compared without regard to case), or null.</summary>
        public IProject GetProjectByPath(string stPath)
        {
            lock (_projects)
            {
                return _projects.FirstOrDefault(p => string.Equals(p.Path, stPath, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Would convert a project of another format; the stand-in host has no project converters, so the import fails.</summary>
        public IProject ImportProject(string stPath, string stTargetPath, Guid converterFactoryGuid, params Guid[] attributes)
        {
            throw new NotSupportedException(string.Format("The project {0} can't be imported: the stand-in host has no project converter {1}.", stPath, converterFactoryGuid.ToString("B")));
        }

        /// <summary>A new project with the attributes (primary when they name Primary).</summary>
        IProject CreateProject(string stPath, Guid[] attributes)
        {
            IProject oldPrimary = PrimaryProject;
            Project project = NewProject(stPath, attributes);
            RaiseProjectCreated(project);
            if (project.Primary)
                RaisePrimaryProjectSwitched(oldPrimary, project);
            return project;
        }

        static void RaiseProjectCreated(Project project)
        {
            (ComponentManager.Singleton.TryGetSystemInstance<Core.Objects.IObjectManager>() as ObjectManager)?.RaiseProjectCreated(project.Handle);
        }

        /// <summary>A new project with the attributes; the primary project's switch is not raised yet.</summary>
        Project NewProject(string stPath, Guid[] attributes)
        {
            attributes = attributes ?? new Guid[0];
            Project project = NewProject(stPath, attributes.Contains(ProjectAttributes.Primary));
            project.SetAttributes(attributes);
            return project;
        }

        internal void Close(Project project)
        {
            bool bPrimary;
            lock (_projects)
            {
                if (!_projects.Contains(project))
                    return;
            }
            var objectManager = ComponentManager.Singleton.TryGetSystemInstance<Core.Objects.IObjectManager>() as ObjectManager;
            objectManager?.RaiseProjectClosing(project.Handle);
            lock (_projects)
            {
                if (!_projects.Remove(project))
                    return;
                bPrimary = project.Primary;
            }
            if (bPrimary)
            {
                BeforePrimaryProjectSwitched?.Invoke(project, null);
                PrimaryProjectSwitched?.Invoke(project, null);
                AfterPrimaryProjectSwitched?.Invoke(project, null);
            }
            objectManager?.RaiseProjectClosed(project.Handle);
        }

        public IProject PrimaryProject
        {
            get { lock (_projects) { return _projects.FirstOrDefault(p => p.Primary); } }
        }

        public IProject[] Projects
        {
            get { lock (_projects) { return _projects.ToArray(); } }
        }

        public IProject GetProjectByHandle(int nProjectHandle)
        {
            lock (_projects)
            {
                return _projects.FirstOrDefault(p => p.Handle == nProjectHandle);
            }
        }

        /// <summary>A new empty project; as primary it replaces the primary flag of the former one.</summary>
        public IProject CreateProject(string stPath, bool bPrimary)
        {
            IProject oldPrimary = PrimaryProject;
            Project project = NewProject(stPath, bPrimary);
            RaiseProjectCreated(project);
            if (bPrimary)
                RaisePrimaryProjectSwitched(oldPrimary, project);
            return project;
        }

        Project NewProject(string stPath, bool bPrimary)
        {
            if (string.IsNullOrEmpty(stPath))
                throw new ArgumentNullException("stPath");
            Project project;
            lock (_projects)
            {
                if (bPrimary)
                    _projects.ForEach(p => p.Primary = false);
                project = new Project(this, _nNextHandle++, stPath, bPrimary);
                _projects.Add(project);
            }
            return project;
        }

        void RaisePrimaryProjectSwitched(IProject oldPrimary, IProject newPrimary)
        {
            BeforePrimaryProjectSwitched?.Invoke(oldPrimary, newPrimary);
            PrimaryProjectSwitched?.Invoke(oldPrimary, newPrimary);
            AfterPrimaryProjectSwitched?.Invoke(oldPrimary, newPrimary);
        }

        internal void CloseAll()
        {
            IProject oldPrimary = PrimaryProject;
            lock (_projects)
            {
                _projects.Clear();
            }
            if (oldPrimary != null)
            {
                PrimaryProjectSwitched?.Invoke(oldPrimary, null);
                AfterPrimaryProjectSwitched?.Invoke(oldPrimary, null);
            }
        }
    }
}

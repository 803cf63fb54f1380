// Stand-in of the host (IDE core) type ProjectManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The projects of the stand-in engine, held in memory.</summary>
    internal class ProjectManager : IProjects5, IProjects4
    {
        readonly List<Project> _projects = new List<Project>();
        int _nNextHandle = 1;

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        public IProject CreateProject(string stLocation, string stName, params ProjectAttributes[] attributes)
        {
            return CreateProject(System.IO.Path.Combine(stLocation, stName + ".project"), attributes != null && attributes.Contains(ProjectAttributes.Primary));
        }

        public IProject OpenProject(string stPath, params ProjectAttributes[] attributes)
        {
            IProject project = null;
            ((ObjectManager)SystemInstances.ObjectMgr).LoadProject(stPath, () => (project = CreateProject(stPath, attributes != null && attributes.Contains(ProjectAttributes.Primary))).Handle);
            return project;
        }

        /// <summary>Opens the project; the stand-in has no library or device updates to check for.</summary>
        public IProject OpenProject(string stPath, bool bCheckForUpdates, ProjectAttributes[] attributes)
        {
            return OpenProject(stPath, attributes);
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
            if (string.IsNullOrEmpty(stPath))
                throw new ArgumentNullException("stPath");
            IProject oldPrimary = PrimaryProject;
            Project project;
            lock (_projects)
            {
                if (bPrimary)
                    _projects.ForEach(p => p.Primary = false);
                project = new Project(this, _nNextHandle++, stPath, bPrimary);
                _projects.Add(project);
            }
            if (bPrimary)
            {
                PrimaryProjectSwitched?.Invoke(oldPrimary, project);
                AfterPrimaryProjectSwitched?.Invoke(oldPrimary, project);
            }
            return project;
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

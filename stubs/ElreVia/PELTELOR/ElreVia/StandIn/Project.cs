// Stand-in of the host (IDE core) type Project: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A project held in memory by the stand-in engine.</summary>
    public class Project : IProject6
    {
        readonly ProjectManager _manager;

        internal Project(ProjectManager manager, int nHandle, string stPath, bool bPrimary)
        {
            _manager = manager;
            Handle = nHandle;
            Path = stPath;
            Primary = bPrimary;
        }

        /// <summary>The nodes selected in the navigator; set by the navigator (the stand-in has none: set by callers).</summary>
        public Core.Objects.ISVNode[] SelectedSVNodes { get; set; } = new Core.Objects.ISVNode[0];

        public void Save()
        {
            ((ObjectManager)Core.SystemInstances.ObjectMgr).SaveProject(Handle, Path);
        }

        public bool Close()
        {
            _manager.Close(this);
            return true;
        }

        public bool ExplicitlySaved { get; set; }

        /// <summary>The profile the project was made with (a private member of the host's project, which 044 reads by name).</summary>
        bool GetProfile(out Core.Components.Profile profile, out string stProfileName)
        {
            ((ObjectManager)Core.SystemInstances.ObjectMgr).GetProfile(Handle, out profile, out stProfileName);
            return true;
        }

        /// <summary>Sets the read-only attribute of the project file (when the file exists).</summary>
        public void SetReadOnlyAttribute()
        {
            if (System.IO.File.Exists(Path))
                System.IO.File.SetAttributes(Path, System.IO.File.GetAttributes(Path) | System.IO.FileAttributes.ReadOnly);
        }

        public int Handle { get; }

        public string Path { get; set; }

        /// <summary>The stand-in identifies a project by the path it was created or opened with, unless an id is set.</summary>
        public string Id
        {
            get { return _stId ?? Path; }
            set { _stId = value; }
        }

        string _stId;

        System.Collections.Generic.List<System.Guid> _attributes = new System.Collections.Generic.List<System.Guid>();

        internal void SetAttributes(System.Guid[] attributes)
        {
            _attributes = new System.Collections.Generic.List<System.Guid>(attributes);
        }

        /// <summary>The attributes the project was created or opened with (Primary as it is now).</summary>
        public System.Guid[] Attributes
        {
            get
            {
                var attributes = new System.Collections.Generic.List<System.Guid>(_attributes);
                attributes.Remove(ProjectAttributes.Primary);
                if (Primary)
                    attributes.Add(ProjectAttributes.Primary);
                return attributes.ToArray();
            }
        }

        public bool Primary { get; internal set; }

        /// <summary>A project is a library when it was opened as one or its file is a library file (*.library).</summary>
        public bool Library
        {
            get { return _attributes.Contains(ProjectAttributes.Library) || (Path != null && Path.EndsWith(".library", System.StringComparison.OrdinalIgnoreCase)); }
        }

        System.Guid _activeApplication;

        /// <summary>The application set active (Guid.Empty: none); a change raises ActiveApplicationChanged.</summary>
        public System.Guid ActiveApplication
        {
            get { return _activeApplication; }
            set
            {
                if (value == _activeApplication)
                    return;
                _activeApplication = value;
                ActiveApplicationChanged?.Invoke(this);
            }
        }

        public event ActiveApplicationChangedEventHandler ActiveApplicationChanged;

        public event ProjectDirtyEventHandler DirtyChanged;

        /// <summary>Tells that the project was marked as changed (its DirtyChanged, then the object manager's ProjectDirtyChanged).</summary>
        internal void RaiseDirtyChanged()
        {
            DirtyChanged?.Invoke(this);
            (Core.SystemInstances.ObjectMgr as ObjectManager)?.RaiseProjectDirtyChanged(Handle, true);
        }

        /// <summary>The project's attributes: Primary as it is now; the others as the project was created or opened with.</summary>
        public bool HasAttribute(System.Guid attribute)
        {
            return attribute == ProjectAttributes.Primary ? Primary : System.Array.IndexOf(Attributes, attribute) >= 0;
        }
    }
}

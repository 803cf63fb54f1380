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

        /// <summary>Sets the read-only attribute of the project file (when the file exists).</summary>
        public void SetReadOnlyAttribute()
        {
            if (System.IO.File.Exists(Path))
                System.IO.File.SetAttributes(Path, System.IO.File.GetAttributes(Path) | System.IO.FileAttributes.ReadOnly);
        }

        public int Handle { get; }

        public string Path { get; set; }

        /// <summary>The stand-in identifies a project by the path it was created or opened with.</summary>
        public string Id
        {
            get { return Path; }
        }

        public bool Primary { get; internal set; }

        /// <summary>A project is a library when its file is a library file (*.library).</summary>
        public bool Library
        {
            get { return Path != null && Path.EndsWith(".library", System.StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>No application is made active in the stand-in (no online or compile state).</summary>
        public System.Guid ActiveApplication { get; set; }

        /// <summary>The project's attributes: Primary as set; the stand-in's projects provide no language model of their own.</summary>
        public bool HasAttribute(ProjectAttributes attribute)
        {
            return attribute == ProjectAttributes.Primary && Primary;
        }
    }
}

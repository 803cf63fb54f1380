// Stand-in of the host (IDE core) type IProject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A project open in the engine.</summary>
    public interface IProject
    {
        int Handle { get; }

        /// <summary>The project's identifier (unique among the open projects).</summary>
        /// <summary>The project's identifier (by default its path).</summary>
        string Id { get; set; }

        /// <summary>The project file.</summary>
        string Path { get; set; }

        bool Primary { get; }

        /// <summary>True when the project is a library project.</summary>
        bool Library { get; }

        /// <summary>The application that online commands and compiles work on, or Guid.Empty when none is active.</summary>
        System.Guid ActiveApplication { get; set; }

        /// <summary>Raised when <see cref="ActiveApplication"/> is set to another application.</summary>
        event ActiveApplicationChangedEventHandler ActiveApplicationChanged;

        /// <summary>The nodes selected in the navigator (none when nothing is selected).</summary>
        Objects.ISVNode[] SelectedSVNodes { get; set; }

        /// <summary>Saves the project to its file.</summary>
        void Save();

        /// <summary>Closes the project (without saving); whether it was closed.</summary>
        bool Close();

        bool HasAttribute(System.Guid attribute);

        /// <summary>The attributes the project was created or opened with (see <see cref="ProjectAttributes"/>).</summary>
        System.Guid[] Attributes { get; }

        /// <summary>Raised when the project becomes marked as changed.</summary>
        event ProjectDirtyEventHandler DirtyChanged;
    }
}

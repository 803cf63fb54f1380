// Stand-in of the host (IDE core) type OptionRoot: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>The roots of the option storage.</summary>
    public enum OptionRoot
    {
        /// <summary>Options stored with the primary project.</summary>
        Project,

        /// <summary>The options of the user.</summary>
        User,

        /// <summary>Options of this installation (all users and projects).</summary>
        Local,

        /// <summary>Options of the current user (all projects).</summary>
        CurrentUser,
        Common,
        Compile,
        UserInterface,

        /// <summary>Options of a plug-in package (all projects), kept apart from the IDE's own options.</summary>
        Package,

        LocalMachine,

        CurrentUserCurrentProject,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        HKCU = CurrentUser,
        UserRegistry = CurrentUser,
        PROJECT_ROOT = Project,
        /// <summary>The name 060, 176 and 268 use for the user's options of the application (e.g. 268's editor font).</summary>
        Application = User
    }
}

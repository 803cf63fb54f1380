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

        /// <summary>The options that travel with the project (the project keeps them in its workspace object).</summary>
        World,

        /// <summary>The application's options of the active profile.</summary>
        ProfileApplication,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        HKCU = CurrentUser,
        UserRegistry = CurrentUser,
        PROJECT_ROOT = Project,
        /// <summary>The name 060, 176 and 268 use for the user's options of the application (e.g. 268's editor font).</summary>
        Application = User,
        /// <summary>The program's main options (the name 180 uses; the same as User).</summary>
        MAIN_OPTIONS = User,
        UserProfile = User,
        // Names 034 uses (added for this build).
        LocalUser = Local,
        Machine = LocalMachine,
        // Names 202 uses (added for this build).
        OpenUser = User,
        // Names 161 uses (added for this build): the general options (the user's), the target system database (the machine's).
        General = User,
        TargetSystemDB = LocalMachine,
        // The name the input assistant (179) uses (added for this build): the user's options on this machine.
        LOCAL_MACHINE_USER = Local,
        // The name 002 uses (added for this build): the options of the current user.
        CURRENT_USER = CurrentUser,
        // The name 038 uses (added for this build): the user's options of a plug-in.
        PluginUser = User,
        // The name 056 uses (added for this build): the options of the installed applications (plug-ins) on this machine.
        Applications = Local,
        // Names 029 uses (added for this build): the user's options (dialog layouts, the scan extension's switches).
        OptionsRoot = User,
        UNI_USER = User,
        // The name 035 uses (added for this build): the user's options of a plug-in (as PluginUser).
        Plugin = User,
        // The name 062 uses (added for this build): the user's options.
        OptionUserData = User,
        // The name 147 uses (added for this build): the user's options of plug-ins, each under its own sub key.
        CUSTOM = User,
        // The name 272 uses (added for this build): options kept with the project's application (per object).
        ApplicationOptions = Project,
        // The name 119 uses (added for this build): the options of this machine.
        MACHINE = LocalMachine,
        // The name 014 uses (added for this build): the current user's options of the current project.
        CURRENTUSER_PROJECT = CurrentUserCurrentProject,
        // The name 175's legacy cross-reference view uses (added for this build): the user's options.
        UserKey = User
    }
}

/*
 * Supplies the test driver with host services, version checks and the saved settings for
 * installing a library. APEnvironment builds one DependencyBag the first time any of its members
 * is read, and the component model injects every provider into that bag. Its properties then
 * return the shared service instances, and its Create methods return objects from providers marked
 * without Shared. Helper uses CreateTestDataAccess to bind stored test data to an action, and
 * InstallLibrariesModel reads and writes its two settings through such an object. VersionValidator
 * checks a version string and turns a wildcard pattern into a predicate over Version.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using System;
using PELTELOR.ElreVia.TestManager;
using System.Text.RegularExpressions;
using System.Globalization;

namespace PELTELOR.ElreVia.TMLibman
{
    /// <summary>
    /// Entry point to injected host services; every member goes through the same lazily created
    /// DependencyBag, so injection runs only once, on first use.
    /// </summary>
    static class APEnvironment
    {
        public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IArgumentsHelper ArgumentsHelper { get { return s_bag.Value.ArgumentsHelperProvider.Value; } }
        public static ILibraryUIServices LibraryUIServices { get { return s_bag.Value.LibraryUIServicesProvider.Value; } }
        public static IManagedLibraryManager ManagedLibraryManager { get { return s_bag.Value.ManagedLibraryManagerProvider.Value; } }
        /// <summary>
        /// The provider behind this property is injected with Optional = true, unlike the other
        /// service properties here.
        /// </summary>
        public static IDpiAdapter DpiAdapterOrNull { get { return s_bag.Value.DpiAdapterProvider.Value; } }

        public static ITestDataAccess CreateTestDataAccess()
        {
            return s_bag.Value.TestDataAccessProvider.Create();
        }
        public static IProjectInfoObject CreateProjectInfoObject()
        {
            return s_bag.Value.ProjectInfoObjectProvider.Create();
        }
        public static IVersion CreateVersion()
        {
            return s_bag.Value.VersionProvider.Create();
        }

        /// <summary>
        /// Lazy defers injection until a service is first requested instead of running it when the
        /// type initializes.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected providers; the Shared ones hand out host-wide instances, while the three
    /// ISingleInstanceProvider ones are used through Create.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSpecificInstance("{881AEB4E-87AD-46e8-AEC5-486B81054262}", Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryUIServices> LibraryUIServicesProvider { get; private set; }
        [InjectSpecificInstance("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}", Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryManagerProvider { get; private set; }
        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }
        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }
        [InjectSpecificInstance("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}")]
        public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }
        [InjectSpecificInstance("{78562AE7-5A2E-4542-9033-C5C093009235}")]
        public ISingleInstanceProvider<IVersion> VersionProvider { get; private set; }

        public DependencyBag()
        {
            // Fills every attributed property of this bag; the properties have private setters and
            // are set only by this call.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        { }
    }

    abstract class Helper
    {
        /// <summary>
        /// Returns a fresh data accessor tied to the given action, so reads and writes go to that
        /// action's stored data.
        /// </summary>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess wrapper = APEnvironment.CreateTestDataAccess();
            wrapper.TestAction = action;
            return wrapper;
        }
    }

    /// <summary>
    /// Settings model for installing a library: a path and a repository name, persisted under the
    /// two CFG_ keys.
    /// </summary>
    class InstallLibrariesModel : ModelBase
    {
        internal InstallLibrariesModel()
            : this(null)
        { }
        internal InstallLibrariesModel(ITestCaseInputArguments inputArgs)
            : base(inputArgs)
        { }
        /// <summary>
        /// The key names are shared by Load and Save, so a renamed key must change in both places
        /// at once.
        /// </summary>
        internal static readonly string CFG_LIBRARY_PATH = "PathToLibrary";
        internal static readonly string CFG_REPOSITORY_NAME = "Repository";
        string _stLibraryPath;
        string _stRepositoryName;

        /// <summary>
        /// Reads both settings with substitution applied; a missing key yields "" rather than null.
        /// </summary>
        internal void Load(ITestDataAccess data)
        {
            _stLibraryPath = ReadStringSubstituted(data, CFG_LIBRARY_PATH, "");
            _stRepositoryName = ReadStringSubstituted(data, CFG_REPOSITORY_NAME, "");
        }

        /// <summary>
        /// Writes the current field values back unchanged, so values set through the properties are
        /// what gets stored.
        /// </summary>
        internal void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_LIBRARY_PATH, _stLibraryPath);
            data.UpdateString(CFG_REPOSITORY_NAME, _stRepositoryName);
        }

        public string LibraryPath
        {
            get { return _stLibraryPath; }
            set { _stLibraryPath = value; }
        }
        public string RepositoryName
        {
            get { return _stRepositoryName; }
            set { _stRepositoryName = value; }
        }
    }

    static class VersionValidator
    {
        internal static bool Validate(string stVersion, bool bAllowNewestVersion)
        {
            bool bValid = true;

            try
            {
                if (bAllowNewestVersion)
                {
                    if (!"*".Equals(stVersion)
                        && !new Regex(@"[0-9]+[\.][0-9]+[\.][0-9]+[\.][0-9]+").IsMatch(stVersion)
                        && !new Regex(@"[0-9]+[\.][0-9]+[\.][0-9]+[\.]\*").IsMatch(stVersion)
                        && !new Regex(@"[0-9]+[\.][0-9]+[\.]\*").IsMatch(stVersion)
                        && !new Regex(@"[0-9]+[\.]\*").IsMatch(stVersion))
                    {
                        // Reached only when no regex matched, so "*.*" is the one extra form
                        // accepted here.
                        bValid = "*.*".Equals(stVersion);
                    }
                }
                else
                {
                    // Used only for its exception; the parsed object is discarded.
                    var ver = new Version(stVersion);
                }
            }
            catch (Exception)
            {
                bValid = false;
            }

            return bValid;
        }

        internal static Predicate<Version> MatchVersion(string stPattern)
        {
            // RemoveEmptyEntries drops empty parts, so "1..2" is read as "1.2", and an empty
            // pattern leaves zero parts and throws.
            string[] pattern = stPattern.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (pattern.Length < 1 || pattern.Length > 4)
                throw new FormatException("Version must contain 1 to 4 elements.");

            int? iMajor = Parse(pattern, 0);
            int? iMinor = Parse(pattern, 1);
            int? iBuild = Parse(pattern, 2);
            int? iRevision = Parse(pattern, 3);
            return (version) =>
                  (!iMajor.HasValue || iMajor.Value.Equals(version.Major))
               && (!iMinor.HasValue || iMinor.Value.Equals(version.Minor))
               && (!iBuild.HasValue || iBuild.Value.Equals(version.Build))
               && (!iRevision.HasValue || iRevision.Value.Equals(version.Revision));
        }

        /// <summary>
        /// Returns null for a wildcard or a missing position; a non-numeric part makes int.Parse
        /// throw FormatException.
        /// </summary>
        private static int? Parse(string[] pattern, int index)
        {
            if (index >= pattern.Length || pattern[index] == "*")
                return null;
            return int.Parse(pattern[index], CultureInfo.InvariantCulture);
        }
    }
}

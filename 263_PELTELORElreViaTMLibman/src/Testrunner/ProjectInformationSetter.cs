/*
 * Writes one property of the project information object of the primary project, creating that
 * object first when it does not exist. SetProperty reads property name, value and optional title
 * from the action, gets the object for modification, stores the value with a type chosen by the
 * property name and commits it through SetObject. Errors before the try block propagate as raised;
 * anything inside it becomes a TestFailedException.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TMLibman.Testrunner {

    /// <summary>
    /// Sets a project information object property on the primary project.
    /// </summary>
    internal sealed class ProjectInformationSetter : AbstractLibraryTestRunner {
        /// <summary>
        /// Identifies the project information object under the primary project in ExistsObject,
        /// AddObject and GetObjectToModify.
        /// </summary>
        internal static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// Created lazily on the first Instance access; every later access returns this same
        /// object.
        /// </summary>
        private static ProjectInformationSetter _instance = null;

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        internal static ProjectInformationSetter Instance {
            get {
                if (_instance == null) {
                    _instance = new ProjectInformationSetter();
                }
                return _instance;
            }
        }

        private ProjectInformationSetter() {
            // Keep singleton pattern
        }

        internal void SetProperty(ITestAction action) {
            // Checked first because the project handle used below is read from the primary
            // project.
            if (APEnvironment.Engine.Projects.PrimaryProject == null) {
                throw new TestPreconditionsException("No primary project loaded!");
            }

            string property = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_PROPERTY, false);
            string value = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_VALUE, false);
            string title = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_PROJECT_INFO_TITLE, false);

            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IProjectInfoObject projInfoObj = null;

            try {
                // A missing object is created and added under Guid.Empty with the configured
                // title, or 'Project Information' when the title is null, empty or whitespace.
                if (!APEnvironment.ObjectMgr.ExistsObject(projHandle, GUID_PROJECTINFOOBJECT)) {
                    projInfoObj = APEnvironment.CreateProjectInfoObject();
                    if (String.IsNullOrWhiteSpace(title)) {
                        title = "Project Information";
                    }    //  end if
                    APEnvironment.ObjectMgr.AddObject(projHandle, Guid.Empty, GUID_PROJECTINFOOBJECT, projInfoObj, title, -1);
                }  // end if

                // Fetched for modification whether it was just added or already existed, so both
                // cases continue along the same path.
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, GUID_PROJECTINFOOBJECT);
                projInfoObj = (IProjectInfoObject)metaObj.Object;

                // Names are compared case-sensitively: 'Version' is parsed into an IVersion
                // through FromString, 'Released' is read again as a boolean flag from the same
                // value key, and any other name, 'version' included, is stored as the raw string.
                if ("Version".Equals(property)) {
                    IVersion tmpVersion = APEnvironment.CreateVersion();
                    tmpVersion.FromString(value);
                    projInfoObj.PutValue(property, tmpVersion);
                } else if ("Released".Equals(property)) {
                    bool flagValue = RetrieveFlag(action, LibmanTestDriver.CFG_VALUE);
                    projInfoObj.PutValue(property, flagValue);
                } else {
                    projInfoObj.PutValue(property, value);
                }

                // Reached only when every step above succeeded; it commits the modification with
                // the dirty argument true.
                APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
            } catch (Exception e) {
                throw new TestFailedException(Strings.SetProjectInfoError + e.Message, e);
            }  // end try-catch
        }
    }
}

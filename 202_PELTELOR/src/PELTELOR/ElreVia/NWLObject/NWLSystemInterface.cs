/*
 * Registers handlers for object loading, compiler-version changes, project import and
 * primary-project switches. When the object with the watched GUID loads, the compiler version to
 * use for that project is recorded. Later, a compiler-version change or a project import may run a
 * one-time automatic conversion. The conversion repairs the format of every object with an NWL
 * implementation and posts one result message per repaired object, followed by a summary. All
 * state is static and shared across projects: the version map and the flags. ResetState clears it
 * when the primary project is closed, which allows a later project to be converted again.
 */
using System;
using System.Windows;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Messages.Impl;
using PELTELOR.ElreVia.Core.Routing;

using PELTELOR.ElreVia.Utilities;
using System.Reflection;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This class registers system callbacks for NWL.
	/// </summary>
	[TypeGuid("{84C03ABF-FBE9-479A-9A45-AE41E3722BBD}")]
	[SystemInterface("PELTELOR.ElreVia.NWLObject.NWLSystemInterface")]
    internal class NWLSystemInterface : ISystemInstanceRequiresInitialization
	{
        /// <summary>
        /// Static flags shared by all handlers. CompilerVersionChangeover is set when a compiler
        /// change triggers conversion, and AutoCorrectAttemptIsAlreadyPerformed limits
        /// PerformAutoconvert to one run until ResetState. In this file, CriticalWarning and
        /// AlreadySeen are only reset.
        /// </summary>
        internal static bool CompilerVersionChangeover { get; set; }
        internal static bool AutoCorrectAttemptIsAlreadyPerformed { get; set; }
        internal static bool CriticalWarning { get; set; }

        internal static bool AlreadySeen { get; set; }

        /// <summary>
        /// Maps a project handle to the compiler version recorded at load. An entry also means the
        /// load step already ran for that project. OnProjectImported skips conversion when an entry
        /// exists.
        /// </summary>
        private static LDictionary<int, Version> _sProjectHandleToStorageVersion = new LDictionary<int, Version>();
        internal static LDictionary<int, Version> ProjectVersions
        {
            get
            {
                return _sProjectHandleToStorageVersion;
            }
        }

        /// <summary>
        /// Only the load event of the object with this GUID records a project's version. All other
        /// object loads are ignored.
        /// </summary>
        static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");


#pragma warning disable 1591
        /// <summary>
        /// Called by the system when the logical/system interface is accessible.
        /// Implement all actions which may require the access to more than one components here.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Subscribed here rather than at construction because the handlers use several other
            // system components. ProjectImported is only hooked when the projects service
            // implements IProjects2.
            APEnvironment.ObjectMgr.ObjectLoaded += OnObjectLoaded;

            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;

            IProjects2 proj2 = APEnvironment.Engine.Projects as IProjects2;
            if( proj2 != null )
            { 
                proj2.ProjectImported += OnProjectImported;
            }

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private static void OnObjectLoaded(object sender, ObjectEventArgs e)
		{
            Version v;

            // Records a version once per project. The first qualifying load wins, and later loads
            // return early.
            if( _sProjectHandleToStorageVersion.TryGetValue(e.ProjectHandle, out v) || e.ObjectGuid != GUID_WORKSPACEOBJECT )
                return;

            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
            // Projects marked as compiled libraries never get a recorded version, so they are
            // never auto-converted by a compiler change.
            if( proj == null || proj.HasAttribute(ProjectAttributes.CompiledLibrary) )
                return;

            ICompilerVersionManager4 cmm = (ICompilerVersionManager4)APEnvironment.CompilerVersionMgr;
            if( cmm == null )
                return;

            try
            { 
                // A null version or an exception leaves no entry. A later load of the same object
                // can then retry.
                Version vp = cmm.CompilerVersionToUse(e.ProjectHandle);
                if( vp != null )
                    _sProjectHandleToStorageVersion[e.ProjectHandle] = vp;
            }
            catch
            {
            }

        }

		static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
            // Resets only when the primary project is closed, going from a project to none.
            // Switching between two projects keeps the recorded versions.
            if( oldProject != null && newProject == null )
                 ResetState();
		}

        /// <summary>
        /// Clears the recorded versions, the format-check messages and all four flags. This re-arms
        /// PerformAutoconvert for the next project.
        /// </summary>
        public static void ResetState()
        {
            _sProjectHandleToStorageVersion.Clear();
            APEnvironment.MessageStorage.ClearMessages(s_formatCheckMessageCategory);
            CompilerVersionChangeover = false;
            AutoCorrectAttemptIsAlreadyPerformed = false;
            CriticalWarning = false;
            AlreadySeen = false;
        }

        static void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            // Do not execute this if the version is inappropriate,
            // for example during import from stack of a library with 'Compiled' attribute.
            Version vStorage;

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            // Conversion on a compiler change needs a primary project, a non-null version recorded
            // for it, and both range checks in Common to pass.
            if( primaryProject != null &&
                _sProjectHandleToStorageVersion.TryGetValue(primaryProject.Handle, out vStorage) &&
                vStorage != null &&
                Common.InVersionsRangeA(vStorage) && Common.CompilerVersionInVersionsRangeB()
              )
            {
                //The Compiler Version has been changed.
                //First, we marks the objects to load fully.
                APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                CompilerVersionChangeover = true;

                // Passing false omits AddTransitionAssignment in RepairFormat. Only the import
                // path sets it.
                PerformAutoconvert(primaryProject, false);
            }
        }

        internal static void PerformAutoconvert(IProject primaryProject, bool bImport)
        {
            // The flag is set before any work starts, so even a run that fails part-way is not
            // repeated until ResetState.
            if( AutoCorrectAttemptIsAlreadyPerformed )
                return;

            AutoCorrectAttemptIsAlreadyPerformed = true;

            // Every object of the project is visited. Those without a stub or without embedded
            // types are skipped silently.
            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle);

            APEnvironment.MessageStorage.ClearMessages(s_autoformatCorrectionResultsMessageCategory);

            bool bAllOK = true;

            foreach( Guid go in allObjects )
            {
                IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, go);
                if( objectStub != null )
                {
                    string oName = objectStub.Name;

                    Type[] oTypes = objectStub.EmbeddedObjectTypes;

                    if( oTypes != null )
                    {
                        // Scans embedded types from last to first. Each type assignable to
                        // INWLImplementationObject triggers a repair and a message, so an object
                        // with two such types is repaired twice.
                        for( int k = oTypes.Length - 1; k >= 0; --k )
                        {
                            Type ot = oTypes[k];

                            if( typeof(INWLImplementationObject).IsAssignableFrom(ot) )
                            {
                                NWLAutoFormatCorrectionResultsCheckMessage autoConvertTypeResult;
                                // RepairFormat works on the object's last embedded object, not on
                                // the type found at index k.
                                if( RepairFormat(primaryProject.Handle, go, bImport) )
                                {
                                    autoConvertTypeResult = new NWLAutoFormatCorrectionResultsCheckMessage(
                                            primaryProject.Handle, go, 
                                            string.Format(Resources.NWLObjectAutoConvertedSuccesfully, oName),
                                            Severity.Success);
                                }
                                else
                                {
                                    autoConvertTypeResult = new NWLAutoFormatCorrectionResultsCheckMessage(
                                            primaryProject.Handle, go, 
                                            string.Format(Resources.NWLObjectAutoConversionFailed, oName),
                                            Severity.Error);

                                    // A single failure makes the summary report not OK and keeps
                                    // the earlier format-check messages.
                                    bAllOK = false;
                                }
                                APEnvironment.MessageStorage.AddMessage(s_autoformatCorrectionResultsMessageCategory, autoConvertTypeResult);
                            }
                        }
                    }
                }
            }

            NWLAutoFormatCorrectionResultsCheckMessage autoConvertResults;
            // The format-check messages are cleared only when every repair succeeded.
            if( bAllOK )
            {
                autoConvertResults = new NWLAutoFormatCorrectionResultsCheckMessage(
                        primaryProject.Handle, Guid.Empty, 
                        Resources.NWLAutoConversionOK,
                        Severity.Success);

                APEnvironment.MessageStorage.ClearMessages(s_formatCheckMessageCategory);
            }
            else
            {
                autoConvertResults = new NWLAutoFormatCorrectionResultsCheckMessage(
                        primaryProject.Handle, Guid.Empty, 
                        Resources.NWLAutoConversionNotOK,
                        Severity.Success);
            }

            APEnvironment.MessageStorage.AddMessage(s_autoformatCorrectionResultsMessageCategory, autoConvertResults);
        }

        /// <summary>
        /// Takes the object for modification, repairs its last embedded object when that object
        /// implements INWLImplementationObject2, and stores it. Returns true only on that path. A
        /// missing object, an empty embedded list, a non-matching type or any exception gives
        /// false, and the finally block releases the object unstored.
        /// </summary>
        internal static bool RepairFormat(int nProjectHandle, Guid objectGuid, bool bImport)
        {
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                if( mo != null &&
                    APEnvironment.ObjectMgr.IsObjectToModify(mo) &&
                    mo.Object.EmbeddedObjects.Length > 0
                  )
                {
                    IEmbeddedObject ieo = mo.Object.EmbeddedObjects[mo.Object.EmbeddedObjects.Length - 1];
                    INWLImplementationObject2 iio = ieo as INWLImplementationObject2;
                    if( iio != null )
                    {
                        // Textual items takes over visible part of the implementation object,
                        // otherwise text will be lost after view change.
                        NWLDisplayMode displayMode = NWLDisplayMode.FBD;
                        // Picks the view the repairer should keep: "Ld" gives LD, "Il" gives IL,
                        // and any other value, including null, keeps FBD.
                        if( iio.DefaultViewMode == "Ld" )
                            displayMode = NWLDisplayMode.LD;
                        else if( iio.DefaultViewMode == "Il" )
                            displayMode = NWLDisplayMode.IL;

                        // Top-level assignment modifiers are always cleared.
                        // AddTransitionAssignment is added only on import, for example rp =
                        // ClearTopLevelAssignmentModifier | AddTransitionAssignment when bImport
                        // is true.
                        RepairerParams rp = RepairerParams.ClearTopLevelAssignmentModifier;
                        if( bImport )
                            rp |= RepairerParams.AddTransitionAssignment;

                        NWLFormatRepairer repairer = new NWLFormatRepairer(
                            rp,
                            nProjectHandle,
                            objectGuid,
                            displayMode,
                            iio.OwnerObject
                        );

                        // The repairer walks the item tree as a visitor and changes the items in
                        // place before the object is stored.
                        iio.Accept(repairer);

                        APEnvironment.ObjectMgr.SetObject(mo,true,null);
                        // Clearing the reference tells the finally block that the object was
                        // already stored, so it is not released a second time.
                        mo = null;
                        return true;
                    }
                }
            }
            catch
            {
                // Something went wrong during repairing.
            }
            finally
            {
                // An object taken for modification but not stored is released without storing it.
                try
                {
                    // Errors while releasing are swallowed, so the method still returns false
                    // instead of throwing.
                    if( mo != null && APEnvironment.ObjectMgr.IsObjectToModify(mo) )
                        APEnvironment.ObjectMgr.SetObject(mo,false,null);
                }
                catch
                {
                }
            }
            return false;
        }


        /// <summary>
        /// When the OEM setting exists, its boolean decides whether the imported project itself is
        /// converted, and a false value means no conversion. Without the setting, the primary
        /// project is converted. Either way, conversion runs only if no version was recorded for
        /// that project.
        /// </summary>
        private static void OnProjectImported(IProject project)
        {
            if( project == null )
                return;

            Version v = null;

            if( APEnvironment.Engine.OEMCustomization.HasValue("NWL", "AllowConvertNonPrimary") )
            {
                if( APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "AllowConvertNonPrimary") && 
                    !_sProjectHandleToStorageVersion.TryGetValue(project.Handle, out v) )
                    // Here we have the fully loaded object.
                    PerformAutoconvert(project,true);
            }
            else
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

                if( primaryProject != null && !_sProjectHandleToStorageVersion.TryGetValue(primaryProject.Handle, out v) )
                    // Here we have the fully loaded object.
                    PerformAutoconvert(primaryProject,true);
            }
        }

        /// <summary>
        /// The format-check category is cleared by ResetState and after a fully successful
        /// conversion. The correction-results category is cleared at the start of each conversion
        /// run.
        /// </summary>
        internal static readonly IMessageCategory s_formatCheckMessageCategory = new NWLFormatCheckMessageCategory();
        internal static readonly IMessageCategory s_autoformatCorrectionResultsMessageCategory = new NWLAutoFormatCorrectionResultsMessageCategory();
	}
}

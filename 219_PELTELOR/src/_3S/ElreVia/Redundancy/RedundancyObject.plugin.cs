/*
 * Keeps redundancy objects consistent with the project tree around them by reacting to
 * object-manager, device, compile and online events. When GVLs, programs, devices or redundancy
 * objects are added, modified or removed, it rewrites the subsequent attribute of the affected
 * programs and GVLs and reloads settings from the device description. It also adds or replaces
 * library references and rebuilds language models. Before each application compile it refreshes
 * those flags and the order of registered areas, then reports unsafe variable types. After compile
 * it may patch the user's Callback_vfInit POU with calls for function-block instances. Writes go
 * through the object manager's read, reopen-for-modify and SetObject cycle, mostly for the primary
 * project only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.TargetSettings;
using ITargetSettings = PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings; // this build: the stand-in declares it there

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Plugins;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// Holds the constants and static helpers shared with the redundancy object, plus one instance
	/// whose constructor attaches the event handlers. Static helpers such as WriteSubsequentFlag,
	/// GetTopLevelDevice and AddLibraries work without that instance, but the handlers run only
	/// once the instance exists.
	/// </summary>
	internal sealed class RedundancyObjectHelper
	{
		#region Constants
		internal static readonly Guid GUID_LIBMANOBJECT = new Guid( "{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}" );
		/// <summary>
		/// Command executed once per redundancy object by OnDeviceUpdated. Its string arguments
		/// are, in order: the project handle, the device type, id and version, and the GUID of the
		/// hidden redundancy device.
		/// </summary>
		internal static readonly Guid GUID_UPDATEDEVICECMD = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

		/// <summary>
		/// Placeholder, namespace, title and company of the default redundancy library.
		/// OnObjectAdded and AddLibraries match placeholder entries by placeholder name and managed
		/// entries by namespace, title and company together. When the library is missing, the
		/// placeholder and the version string are handed to the library loader.
		/// </summary>
		internal static readonly String REDUNDANCY_LIBRARY_NAMESPACE = "RDCY";
		internal static readonly String REDUNDANCY_LIBRARY_PLACEHOLDER = "Redundancy";
		internal static readonly String REDUNDANCY_LIBRARY_NAME = "Redundancy";
		internal static readonly String REDUNDANCY_LIBRARY_COMPANY = "PELTELOR - Smart Software Solutions GmbH";
		/// <summary>
		/// Built as name + ", * (" + company + ")", so this string is "Redundancy, * (" followed by
		/// the company and ")". The asterisk stands where a concrete version would go.
		/// </summary>
		internal static readonly String REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING = REDUNDANCY_LIBRARY_NAME + ", * (" + REDUNDANCY_LIBRARY_COMPANY + ")";

		/// <summary>
		/// Alternative library set, chosen instead of the one above whenever a redundancy object's
		/// LibraryName equals REDUNDANCYLIB_LIBRARY_PLACEHOLDER. WriteSubsequentFlag also checks
		/// this name when it decides whether the subsequent attribute may stay set.
		/// </summary>
		internal static readonly String REDUNDANCYLIB_LIBRARY_NAMESPACE = "RDCYLIB";
		internal static readonly String REDUNDANCYLIB_LIBRARY_PLACEHOLDER = "RedundancyLib";
		internal static readonly String REDUNDANCYLIB_LIBRARY_NAME = "RedundancyLib";
		internal static readonly String REDUNDANCYLIB_LIBRARY_COMPANY = "PELTELOR - Smart Software Solutions GmbH";
		internal static readonly String REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING = REDUNDANCYLIB_LIBRARY_NAME + ", * (" + REDUNDANCYLIB_LIBRARY_COMPANY + ")";

		/// <summary>
		/// Event manager library, checked and loaded next to whichever redundancy library is
		/// chosen. Its company is "System", so its version string ends in "(System)".
		/// </summary>
		internal static readonly String CMPEVENTMGR_LIBRARY_NAMESPACE = "CmpEventMgr";
		internal static readonly String CMPEVENTMGR_LIBRARY_PLACEHOLDER = "CmpEventMgr";
		internal static readonly String CMPEVENTMGR_LIBRARY_NAME = "CmpEventMgr";
		internal static readonly String CMPEVENTMGR_LIBRARY_COMPANY = "System";
		internal static readonly String CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING = CMPEVENTMGR_LIBRARY_NAME + ", * (" + CMPEVENTMGR_LIBRARY_COMPANY + ")";

		/// <summary>
		/// SysTypes entries are detected as a placeholder named SysTypes, or as a managed library
		/// in namespace SysTypes whose title is one of the three names below. When none is found,
		/// only the SysTypes2 Interfaces string is passed to LoadSystemLibrary.
		/// </summary>
		internal static readonly String SYSTYPES_LIBRARY_NAMESPACE = "SysTypes";
		internal static readonly String SYSTYPES_LIBRARY_PLACEHOLDER = "SysTypes";
		internal static readonly String SYSTYPES_LIBRARY_NAME = "SysTypes";
		internal static readonly String SYSTYPESI_LIBRARY_NAME = "SysTypes Interfaces";
		internal static readonly String SYSTYPES2I_LIBRARY_NAME = "SysTypes2 Interfaces";
		internal static readonly String SYSTYPES_LIBRARY_COMPANY = "System";
		internal static readonly String SYSTYPES_LIBRARY_NEWEST_VERSION_STRING = SYSTYPES_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";
		internal static readonly String SYSTYPESI_LIBRARY_NEWEST_VERSION_STRING = SYSTYPESI_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";
		internal static readonly String SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING = SYSTYPES2I_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";

		/// <summary>
		/// Factory that OnObjectAdded uses to create the redundancy device. Its Create call takes
		/// the real device's type, id and version, then an empty string, then CREATEDEVFLAG_HIDDEN
		/// as fifth argument.
		/// </summary>
		internal static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
		internal static readonly String CREATEDEVFLAG_HIDDEN = "2";

		#endregion

		#region Singleton

        /// <summary>
        /// Single instance, created on the first read of Helper. Nothing assigns null back to it,
        /// so once created it and its event subscriptions stay for the rest of the process.
        /// </summary>
        private static RedundancyObjectHelper _helper = null;
		internal static RedundancyObjectHelper Helper
		{
			get
			{
				if ( _helper == null )
				{
					_helper = new RedundancyObjectHelper();
                }
                return _helper;
            }
		}

		/// <summary>
		/// Each handler below follows the host event that its arguments name (this build: the subscriptions were not
		/// shipped; the factory of the redundancy object creates the helper).
		/// </summary>
		private RedundancyObjectHelper()
		{
			// All event handlers are attached here and never detached in this class. Reading
			// Helper once is therefore what activates every reaction below, including the static
			// handlers for late language models and lazy library loads.
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			((IObjectManager6)APEnvironment.ObjectMgr).ProjectLoadFinished += OnProjectLoadFinished;
			APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
			// BeforeCompile and AfterCompile fire per compiled application. Both handlers return
			// at once when the application GUID is Guid.Empty.
			APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
			APEnvironment.LanguageModelMgr.AfterCompile += OnAfterCompile;
			APEnvironment.LanguageModelMgr.AddLateLanguageModel += OnAddLateLanguageModel;
			APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
			APEnvironment.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Compiles the application that is about to be logged in to, but only when its compile
		/// context implements ICompileContext5 and IsUpToDate returns false. A context of another
		/// type, or none, leaves the login untouched. The handler never cancels the login itself.
		/// </summary>
		void OnBeforeApplicationLogin( object sender, OnlineCancelEventArgs e )
		{
			Boolean isUpToDate = false;

			Core.LanguageModel.ICompileContext5 compileContext = APEnvironment.LanguageModelMgr.GetCompileContext( e.ObjectGuid ) as Core.LanguageModel.ICompileContext5;
			if(	compileContext != null == true
			   && compileContext.IsUpToDate( out isUpToDate ) == false )
			{
				APEnvironment.LanguageModelMgr.Compile( e.ObjectGuid );
			}
		}

		#region Project Load related

		/// <summary>
		/// After the primary project has loaded, updates the language model of every object whose
		/// type implements IRedundancyObject. Load events for any other project handle are ignored,
		/// and so is every event while there is no primary project.
		/// </summary>
		void OnProjectLoadFinished( object sender, ProjectLoadFinishedEventArgs e )
		{
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

			//Update Language Model of all RedundancyObjects
            IMetaObjectStub mosObject;
            // Visits every object of the project rather than one subtree, so the work grows with
            // project size. Non-redundancy objects cost only a stub lookup.
            foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle))
            {
                mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidObject);
                if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
                {
                    APEnvironment.Engine.UpdateLanguageModel(mosObject.ProjectHandle, mosObject.ObjectGuid);
                }
            }
		}

		#endregion

		#region Project changes

		/// <summary>
		///  Updates the language model of all RedundancyObjects below the top level device when a device has been modified.
		/// </summary>
		void OnObjectModified( object sender, ObjectModifiedEventArgs e )
		{
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            // Only device modifications are acted on; any other modified object passes through the
            // type check below without work.
            IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (typeof(IDeviceObject).IsAssignableFrom(mosObject.ObjectType))
            {
                // A change to any device, even one nested several levels deep, is mapped to the
                // root of its tree. All redundancy objects below that root are then refreshed, not
                // only those near the changed device.
                Guid guidTopLevelDevice = GetTopLevelDevice(mosObject.ProjectHandle, mosObject.ObjectGuid);

                // find all RedundancyObjects below that device
                IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, guidTopLevelDevice);
                IMetaObjectStub mosPlcLogic, mosApplication;
                LList<Guid> aguidRedObjs = new LList<Guid>();
                // Searches only the path root device → PLC logic → application.
                // GetRedundancyObjects then descends further into child applications, so
                // redundancy objects in nested applications are included.
                foreach (Guid guidPlcLogicObject in mosDevice.SubObjectGuids)
                {
                    mosPlcLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, guidPlcLogicObject);
                    if (typeof(IPlcLogicObject).IsAssignableFrom(mosPlcLogic.ObjectType))
                    {
                        foreach (Guid guidApp in mosPlcLogic.SubObjectGuids)
                        {
                            mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, guidApp);
                            if (typeof(IApplicationObject).IsAssignableFrom(mosApplication.ObjectType))
                            {
                                aguidRedObjs.AddRange(GetRedundancyObjects(mosObject.ProjectHandle, guidApp));
                            }
                        }
                    }
                }

                // enforce update of Language Model. 
                foreach (Guid guidRedObj in aguidRedObjs)
                {
                    // The object is read before its language model is removed, and the model is
                    // then put back from that read instance. Removing first means the put
                    // registers a fresh model even when one was already present.
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mosObject.ProjectHandle, guidRedObj);
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mosObject.ProjectHandle, guidRedObj);
                    //ignore return value ConflictException, as locked language models cannot be updated by design
                    APEnvironment.LanguageModelMgr.PutLanguageModel(mo.Object as ILanguageModelProvider, true);
                }
            }
        }

		/// <summary>
		/// WriteSubsequentFlag if necessary when PLC_PRG or GVL has been added; sets up a newly added RedundancyObject
		/// </summary>
        void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            // Dispatches on the type of the added object: GVLs, POUs and redundancy objects each
            // take their own path, and anything else is ignored. The checks run in that order, so
            // a type matching several interfaces takes the first branch.
            IMetaObjectStub mosCurrentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // A new GVL receives the subsequent attribute if at least one redundancy object
            // applies to it; FindCorrespondingRedundancyObjects returns all of them for a
            // top-level GVL, or the one of its application. WriteSubsequentFlag can still turn the
            // request into false, depending on the device's memory allocation callback.
            if (typeof(IGVLObject4).IsAssignableFrom(mosCurrentObject.ObjectType))
            {
                Guid[] guids = FindCorrespondingRedundancyObjects(mosCurrentObject);
                if (guids.Length > 0)
                {
                    WriteSubsequentFlag(e.ProjectHandle, guids, e.ObjectGuid, true);
                }
            }
            else if (typeof(IPOUObject2).IsAssignableFrom(mosCurrentObject.ObjectType))
            {
                // A POU counts only when IsPLCPRG finds Program as the first operator of its
                // declaration. Functions and function blocks keep their attribute untouched, and
                // so do POUs with no applicable redundancy object.
                Guid[] guids = FindCorrespondingRedundancyObjects(mosCurrentObject);
                if (guids.Length > 0 && IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(mosCurrentObject.ProjectHandle, mosCurrentObject.ObjectGuid).Object))
                {
                    WriteSubsequentFlag(e.ProjectHandle, guids, e.ObjectGuid, true);
                }
            }
            else if (typeof(IRedundancyObject).IsAssignableFrom(mosCurrentObject.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                IRedundancyObject redundancyObject = mo.Object as IRedundancyObject;

                // An object implementing IRedundancyObject2 can defer the flag update to compile
                // time through WriteSubsequentFlagOnlyBeforeCompile. Implementations without that
                // interface always update immediately when they are added.
                if (redundancyObject is IRedundancyObject2)
                {
                    if (((IRedundancyObject2)redundancyObject).WriteSubsequentFlagOnlyBeforeCompile == false)
                    {
                        UpdateSubsequentFlagOfGVLsAndPOUs(e.ProjectHandle, e.ObjectGuid);
                    }
                }
                else
                {
                    UpdateSubsequentFlagOfGVLsAndPOUs(e.ProjectHandle, e.ObjectGuid);
                }

                // PastedObject is only on ObjectAddedEventArgs, hence the direct cast. The cast
                // throws if the host passes other arguments for an addition.
                ObjectAddedEventArgs evtObjectAdded = (ObjectAddedEventArgs)e;
                Boolean bPasteFromOtherNodeOfProjTree = false;
                // A paste counts as coming from another node when the source parent recorded by
                // IPastedObject2 differs from the new parent. Without IPastedObject2 the source is
                // unknown, and the paste is treated as coming from another node.
                if (evtObjectAdded.PastedObject != null)
                {
                    if (evtObjectAdded.PastedObject is IPastedObject2)
                    {
                        bPasteFromOtherNodeOfProjTree = ((IPastedObject2)evtObjectAdded.PastedObject).SrcParentSVNodeGuid != mo.ParentObjectGuid;
                    }
                    else
                    {
                        bPasteFromOtherNodeOfProjTree = true;
                    }
                }
                // New objects and pastes from another node are set up below. A paste into the same
                // parent skips the setup, so the pasted copy keeps its device link, area lists and
                // library state as they were copied.
                if (evtObjectAdded.PastedObject == null || (evtObjectAdded.PastedObject != null & bPasteFromOtherNodeOfProjTree)) // don't update RedundancyObject, if it was pasted into the same node
                {
                    // update DefaultRedundantAreas and DefaultNonRedundantAreas
                    try
                    {
                        IMetaObjectStub mosObject;
                        // Climbs from the parent's parent until a PLC logic object is reached, and
                        // takes that object's parent as the device. Example: redundancy object →
                        // application → PLC logic → device stops at once; with one child
                        // application in between, the loop climbs one more level.
                        IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
                        IMetaObjectStub mosGrandParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mosParent.ParentObjectGuid);
                        while (!typeof(IPlcLogicObject).IsAssignableFrom(mosGrandParent.ObjectType))
                        {
                            mosGrandParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mosGrandParent.ParentObjectGuid);
                        }
                        IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mosGrandParent.ParentObjectGuid);
                        IDeviceObject device = moDevice.Object as IDeviceObject;
                        // Settings from the device description are written to the stored
                        // redundancy object by a separate modify cycle. The object is therefore
                        // read again, because the earlier instance would still show the old
                        // LibraryName and areas.
                        GetRedundancySettingsFromDevDesc(mo.ProjectHandle, mo.ObjectGuid, moDevice.ObjectGuid);
                        mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                        redundancyObject = mo.Object as IRedundancyObject;

                        // The library set follows LibraryName, which
                        // GetRedundancySettingsFromDevDesc has just taken from the LibName
                        // attribute. Only the exact value RedundancyLib selects the second set;
                        // empty or any other value selects the default Redundancy set.
                        String lib_placeholder = REDUNDANCY_LIBRARY_PLACEHOLDER;
                        String lib_namespace = REDUNDANCY_LIBRARY_NAMESPACE;
                        String lib_name = REDUNDANCY_LIBRARY_NAME;
                        String lib_company = REDUNDANCY_LIBRARY_COMPANY;
                        String lib_version = REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING;
                        if (redundancyObject.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
                        {
                            lib_placeholder = REDUNDANCYLIB_LIBRARY_PLACEHOLDER;
                            lib_namespace = REDUNDANCYLIB_LIBRARY_NAMESPACE;
                            lib_name = REDUNDANCYLIB_LIBRARY_NAME;
                            lib_company = REDUNDANCYLIB_LIBRARY_COMPANY;
                            lib_version = REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING;
                        }

                        // Visits each application above the redundancy object, nested ones
                        // included, and stops at the first ancestor that is not an application.
                        // Every application on that chain gets its library references checked and
                        // completed.
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
                        while (mos.ParentObjectGuid != Guid.Empty)
                        {
                            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                            if (!typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                            {
                                break;
                            }

                            // Passing true lets the helper add a library manager under the
                            // application when it has none. The block below is skipped only when
                            // the returned GUID is empty.
                            Guid guidLibMan = RedundancyObjectHelper.GetOrCreateApplicationLibMan(mos.ProjectHandle, mos.ObjectGuid, true);
                            ILibManObject3 libMan = null;
                            Boolean bRedLibFound = false;
                            Boolean bCmpEvtLibFound = false;
                            Boolean bSysTypes = false;

                            if (guidLibMan != Guid.Empty)
                            {
                                libMan = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, guidLibMan).Object as ILibManObject3;
                                if (libMan != null)
                                {
                                    ILibManItem[] libs = (libMan != null ? libMan.GetAllLibraries(false) : null);
                                    if (libs != null)
                                    {
                                        // Unlike AddLibraries, this pass also removes entries.
                                        // Placeholder entries with a matching name that are not
                                        // system libraries are collected by index, and so are all
                                        // managed copies of the redundancy or event manager
                                        // library. The flags for those then stay false, so the
                                        // loaders after the loop add system placeholders in their
                                        // place.
                                        LList<int> luIndexesToRemove = new LList<int>();

                                        foreach (ILibManItem libMIt in libs)
                                        {
                                            if (libMIt is IPlaceholderLibManItem)
                                            {
                                                IPlaceholderLibManItem phLibMIt = libMIt as IPlaceholderLibManItem;
                                                if (phLibMIt != null)
                                                {
                                                    if (phLibMIt.PlaceholderName == lib_placeholder)
                                                    {
                                                        // Only a placeholder marked as a system library
                                                        // counts as already present; any other placeholder
                                                        // of that name is queued for removal and replaced.
                                                        if (phLibMIt.SystemLibrary)
                                                        {
                                                            bRedLibFound = true;
                                                        }
                                                        else
                                                        {
                                                            luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                        }

                                                    }
                                                    else if (phLibMIt.PlaceholderName == CMPEVENTMGR_LIBRARY_PLACEHOLDER)
                                                    {
                                                        if (phLibMIt.SystemLibrary == true)
                                                        {
                                                            bCmpEvtLibFound = true;
                                                        }
                                                        else
                                                        {
                                                            luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                        }
                                                    }
                                                    else if (phLibMIt.PlaceholderName == SYSTYPES_LIBRARY_PLACEHOLDER)
                                                    {
                                                        if (phLibMIt.SystemLibrary == true)
                                                        {
                                                            bSysTypes = true;
                                                        }
                                                        else
                                                        {
                                                            luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                        }
                                                    }
                                                }
                                            }
                                            else if (libMIt is PELTELOR.ElreVia.LibManObject.IManagedLibManItem)
                                            {
                                                PELTELOR.ElreVia.LibManObject.IManagedLibManItem manLib = libMIt as PELTELOR.ElreVia.LibManObject.IManagedLibManItem;
                                                if (manLib != null)
                                                {
                                                    if (manLib.ManagedLibrary != null)
                                                    {
                                                        String title = manLib.ManagedLibrary.Title;
                                                        String company = manLib.ManagedLibrary.Company;
                                                        // Managed copies of the redundancy or event manager
                                                        // library are removed whatever their SystemLibrary
                                                        // value. Their flags stay false, so the placeholder
                                                        // versions are loaded after the loop.
                                                        if (manLib.Namespace == lib_namespace && title == lib_name && company == lib_company)
                                                        {
                                                            luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                        }
                                                        else if (manLib.Namespace == RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAMESPACE && title == RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAME && company == RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_COMPANY)
                                                        {
                                                            luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                        }
                                                        else if (manLib.Namespace == RedundancyObjectHelper.SYSTYPES_LIBRARY_NAMESPACE &&
                                                            title == RedundancyObjectHelper.SYSTYPES2I_LIBRARY_NAME &&
                                                            company == RedundancyObjectHelper.SYSTYPES_LIBRARY_COMPANY)
                                                        {
                                                            // For SysTypes only the SysTypes2 Interfaces title
                                                            // is matched here. A system-library copy counts as
                                                            // present, and a non-system copy is queued for
                                                            // removal.
                                                            if (manLib.SystemLibrary)
                                                            {
                                                                bSysTypes = true;
                                                            }
                                                            else
                                                            {
                                                                luIndexesToRemove.Add(libMan.IndexOf(libMIt));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (luIndexesToRemove.Count > 0)
                                        {
                                            // Indices are sorted, then removed from highest to
                                            // lowest so that each RemoveAt leaves the still
                                            // pending indices valid. Example: with indices 2 and
                                            // 5, removing 2 first would shift the item at 5 to 4;
                                            // removing 5 first and then 2 avoids that.
                                            luIndexesToRemove.Sort();
                                            try
                                            {
                                                // The library manager is reopened for modification
                                                // here. Any exception during the removals is
                                                // swallowed, and the finally block stores the object
                                                // with SetObject only if the reopen succeeded.
                                                libMan = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, guidLibMan).Object as ILibManObject3;
                                                for (Int32 i = luIndexesToRemove.Count - 1; i >= 0; --i)
                                                {
                                                    libMan.RemoveAt(luIndexesToRemove[i]);
                                                }
                                            }
                                            catch { /* Fail silently */ }
                                            finally
                                            {
                                                if (libMan != null
                                                    && libMan.MetaObject != null
                                                    && libMan.MetaObject.IsToModify == true)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(libMan.MetaObject, true);
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            // Each library still not found is loaded into this application. With
                            // nested applications, the loader can run once per missing library for
                            // each application on the chain.
                            if (bRedLibFound == false)
                            {
                                APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(lib_placeholder, lib_version, mos.ProjectHandle, mos.ObjectGuid, Guid.Empty);
                            }
                            if (bCmpEvtLibFound == false)
                            {
                                APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_PLACEHOLDER, RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING, mos.ProjectHandle, mos.ObjectGuid, Guid.Empty);
                            }
                            if (bSysTypes == false)
                            {
                                APEnvironment.LibraryLoader.LoadSystemLibrary(RedundancyObjectHelper.SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING, mos.ProjectHandle, mos.ObjectGuid, false);
                            }
                        }

                        // The real device's identification is copied so that the hidden redundancy
                        // device is created with the same type, id and version.
                        String sType = Convert.ToString(device.DeviceIdentification.Type);
                        String sId = device.DeviceIdentification.Id;
                        String sVersion = device.DeviceIdentification.Version;
                        // The name embeds the redundancy object's GUID, which ties one hidden
                        // device to one redundancy object. A later addition of the same object
                        // finds that device again by this name.
                        String mosName = "RedundancyDevice_" + mo.ObjectGuid.ToString();

                        Guid guidRedundancyDevice = Guid.Empty;
                        // Reuses an object of that name only if it is at the top level, is hidden
                        // by its type or by one of the adorners, and is a device. A visible
                        // top-level object of the same name is skipped by the continue, and the
                        // first match ends the search.
                        foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(mo.ProjectHandle, mosName))
                        {
                            mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guidObject);
                            if (mosObject.ParentObjectGuid == Guid.Empty)
                            {
                                if (typeof(IHiddenObject).IsAssignableFrom(mosObject.ObjectType) == false)
                                {
                                    if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosObject)) == false)
                                    {
                                        continue;
                                    }
                                }
                                if (typeof(IDeviceObject).IsAssignableFrom(mosObject.ObjectType))
                                {
                                    guidRedundancyDevice = mosObject.ObjectGuid;
                                    break;
                                }
                            }
                        }
                        // No matching device was found, so one is created from the device factory
                        // and added at the top level under a freshly generated GUID.
                        if (guidRedundancyDevice == Guid.Empty)
                        {
                            IDeviceObject newDevice = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_DEVICEOBJECTFACTORY).Create(new String[] { sType, sId, sVersion, string.Empty, CREATEDEVFLAG_HIDDEN });
                            guidRedundancyDevice = APEnvironment.ObjectMgr.AddObject(mo.ProjectHandle, Guid.Empty, Guid.NewGuid(), newDevice, mosName);
                        }

                        // The redundancy object is reopened for modification only after every
                        // other object-manager write. The finally block then stores the device
                        // link and the cleared lists with a single SetObject.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
                        redundancyObject = mo.Object as IRedundancyObject;

                        redundancyObject.DeviceObjectGuid = guidRedundancyDevice;

                        // Project-specific non-redundant areas and the registered order are reset
                        // for the new or pasted object. The default areas written from the device
                        // description above are kept.
                        List<INonRedundantArea> lefback = new List<INonRedundantArea>();
                        redundancyObject.NonRedundantAreas = lefback;

                        redundancyObject.OrderedRegisteredAreas.Clear();
                    }
                    // ignore all exceptions here
                    catch { /* Fail silently */ }
                    finally
                    {
                        // Any exception in the setup above abandons the remaining steps. Whatever
                        // was already reopened for modification is still stored here.
                        if (mo != null
                            && mo.IsToModify == true)
                        {
                            APEnvironment.ObjectMgr.SetObject(mo, true);
                        }
                    }
                }
            }
        }

        /// <summary>
		/// Remove redundancy device when redundancy object is removed
		/// </summary>
		void OnObjectRemoved( object sender, ObjectRemovedEventArgs e )
		{
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.MetaObject.ProjectHandle)
            {
                return;
            }

            // Only removals of redundancy objects are handled; the removed object is taken from
            // the event arguments.
            if (e.MetaObject.Object is IRedundancyObject)
            {
                Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IRedundancyObject redundancyObject = e.MetaObject.Object as IRedundancyObject;

                try
                {
                    APEnvironment.ObjectMgr.GetObjectToRead(e.MetaObject.ProjectHandle, redundancyObject.DeviceObjectGuid);
                    // does not throw exception => device still exists => remove it
                    APEnvironment.ObjectMgr.RemoveObject(e.MetaObject.ProjectHandle, redundancyObject.DeviceObjectGuid);
                }
                catch
                {
                    // exception => device doesn't exist
                }

                // With bValue false, WriteSubsequentFlag skips the memory callback check and
                // clears the attribute on every program the removed object listed, local and
                // global. The removed object's GUID is passed, but it is only consulted when
                // bValue is true.
                LList<Guid> aguidElementsToReset = new LList<Guid>();
                aguidElementsToReset.AddRange(redundancyObject.GetLocalPrograms());
                aguidElementsToReset.AddRange(redundancyObject.GetGlobalPrograms());
                foreach (Guid guidElement in aguidElementsToReset)
                {
                    WriteSubsequentFlag(nProjectHandle, e.MetaObject.ObjectGuid, guidElement, false);
                }

                // The GVLs the removed object listed, local and global, lose their subsequent
                // attribute the same way as the programs above.
                LList<Guid> aGuidsGvls = new LList<Guid>();
                aGuidsGvls.AddRange(redundancyObject.GetLocalGVLs());
                aGuidsGvls.AddRange(redundancyObject.GetGlobalGVLs());
                foreach (Guid guidGVL in aGuidsGvls)
                {
                    WriteSubsequentFlag(nProjectHandle, e.MetaObject.ObjectGuid, guidGVL, false);
                }
            }
        }

        /// <summary>
        /// Update the PLC PRGs and GVL with subsequent attribute of <see cref="IRedundancyObject"/> that lies underneath the device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Only updates of top-level devices are handled; an updated nested device ends the
            // handler here.
            if (mosObject.ParentObjectGuid == Guid.Empty)
            {
                IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, mosObject.ObjectGuid);
                IMetaObjectStub mosPlcLogic, mosApplication;
                LList<Guid> aguidRedObjs = new LList<Guid>();
                foreach (Guid guidPlcLogicObject in mosDevice.SubObjectGuids)
                {
                    mosPlcLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidPlcLogicObject);
                    if (typeof(IPlcLogicObject).IsAssignableFrom(mosPlcLogic.ObjectType))
                    {
                        foreach (Guid guidApp in mosPlcLogic.SubObjectGuids)
                        {
                            mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidApp);
                            if (typeof(IApplicationObject).IsAssignableFrom(mosApplication.ObjectType))
                            {
                                aguidRedObjs.AddRange(GetRedundancyObjects(e.ProjectHandle, guidApp));
                            }
                        }
                    }
                }

                // For each redundancy object, device-description settings are reloaded first.
                // Subsequent flags are then recomputed, since that step reads the reloaded default
                // areas and LibraryName. Last, the update command is run for the hidden device, so
                // that it follows the real device's new identification.
                foreach (Guid guidRedObj in aguidRedObjs)
                {
                    RedundancyObjectHelper.GetRedundancySettingsFromDevDesc(e.ProjectHandle, guidRedObj, e.ObjectGuid);
                    RedundancyObjectHelper.UpdateSubsequentFlagOfGVLsAndPOUs(mosObject.ProjectHandle, guidRedObj);
                    IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guidRedObj).Object as IRedundancyObject;
                    // The arguments are strings in a fixed order: project handle, device type, id,
                    // version, and the GUID of the hidden redundancy device.
                    String[] args = new String[] { mosObject.ProjectHandle.ToString(), e.DeviceIdentification.Type.ToString(), e.DeviceIdentification.Id, e.DeviceIdentification.Version, redundancyObject.DeviceObjectGuid.ToString() };
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_UPDATEDEVICECMD, args);
                }
            }
        }

        #endregion

        #region Compile related

        /// <summary>
        /// Add Subsequent pragma to PLC_PRG that is below a <see cref="IRedundancyObject"/>
        /// </summary>
        private static void OnAddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0) == false)
            { // stay compatible to older compilers
                return;
            }
            Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub mosObject;
            foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                // Matches the concrete RedundancyObject class rather than the interface, because
                // AddLateLanguageModel is called on that class. Only the first such object whose
                // parent is the compiled application is used; the break then ends the search.
                if (typeof(RedundancyObject).IsAssignableFrom(mosObject.ObjectType))
                {
                    if(mosObject.ParentObjectGuid == e.ApplicationGuid)
                    {
                        RedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object as RedundancyObject;
                        redundancyObject.AddLateLanguageModel(e);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// After libraries are loaded lazily, every redundancy object's language model is updated,
        /// the same way as after a project load.
        /// </summary>
        static void OnAfterLazyLibraryLoad(object sender, EventArgs e)
		{
			// force upgrade of language models
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
			Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mosObject;
			foreach ( Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects( nProjectHandle ) )
			{
				mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guidObject );
				if ( typeof(IRedundancyObject).IsAssignableFrom( mosObject.ObjectType ) )
				{
					APEnvironment.Engine.UpdateLanguageModel( mosObject.ProjectHandle, mosObject.ObjectGuid );
				}
			}
		}

        /// <summary>
        /// Detects, filters and reports errornous variables
        /// </summary>
        /// <param name="redundancyObject">Redundancy object that uses the variables</param>
        /// <param name="beforeCompile">The compile event the messages are added to</param>
        private static void DetectAndReportUnsafeTypes(IRedundancyObject4 redundancyObject, BeforeCompileEventArgs beforeCompile)
        {
            // DisablePointerChecks is set from the device description by
            // GetRedundancySettingsFromDevDesc. When it is true, no unsafe-type messages are
            // produced at all.
            if (redundancyObject.DisablePointerChecks)
            {
                return;
            }

            ILanguageModelManager24 langModelManager = APEnvironment.LanguageModelMgr;

            UnsafeTypeDetector detector = new UnsafeTypeDetector();
            // Each registered area is looked up first in the application's precompile context and
            // then in the global one (Guid.Empty). Areas defined outside the application are
            // therefore still checked.
            IPreCompileContext applicationCompileContext = langModelManager.GetPrecompileContext(beforeCompile.ApplicationGuid);
            IPreCompileContext globalCompileContext = langModelManager.GetPrecompileContext(Guid.Empty);

            foreach (Guid guidVar in redundancyObject.OrderedRegisteredAreas)
            {
                // The cast is applied to whichever lookup returned a signature. When both lookups
                // return null, the area is skipped without a message.
                _ISignature varSignature = (_ISignature)(applicationCompileContext.GetSignature(guidVar) ?? globalCompileContext.GetSignature(guidVar));
                if (varSignature != null)
                {
                    // Every unsafe field the detector finds becomes one or more formatted
                    // messages, added to the BeforeCompile event.
                    var unsafeVarList = detector.CheckForUnsafeFields(varSignature);
                    Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    IMetaObjectStub mosVariableInVariableList = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidVar);

                    foreach (var msg in UnsafeTypeMessageFormatter.FormatUnsafeMessages(unsafeVarList))
                    {
                        beforeCompile.AddMessage(msg);
                    }
                }
            }
        }

        void OnBeforeCompile( object sender, CompileEventArgs e )
		{
			// A compile without an application GUID has no redundancy object to refresh.
			if ( e.ApplicationGuid == Guid.Empty )
			{
				return;
			}

			Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, e.ApplicationGuid );
			Guid guidRedObj = Guid.Empty;
			Boolean exception = false;
			try
			{
				// Only the first redundancy object directly under the application is processed.
				// Its subsequent flags are refreshed first, then the order of its registered
				// areas.
				foreach ( Guid guidChild in mosApp.SubObjectGuids )
				{
					IMetaObjectStub mosChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guidChild );
					if ( typeof(IRedundancyObject).IsAssignableFrom( mosChildObject.ObjectType ) )
					{
						guidRedObj = mosChildObject.ObjectGuid;
                        RedundancyObjectHelper.UpdateSubsequentFlagOfGVLsAndPOUs(mosChildObject.ProjectHandle, mosChildObject.ObjectGuid);
                        RedundancyObjectHelper.UpdateOrderedRegisteredAreas(mosChildObject.ProjectHandle, mosChildObject.ObjectGuid);
						break;
					}
				}
			}
			catch
			{
				// keep guidRedObj Guid.Empty => ignore
				exception = true;
			}

			// guidRedObj is assigned before the two updates run, so it can already be set when one
			// of them throws; that case adds an error message. The rest needs
			// BeforeCompileEventArgs for AddMessage, so the AfterCompile arguments skip it.
			if ( guidRedObj != Guid.Empty && e is BeforeCompileEventArgs )
			{
                IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRedObj).Object as IRedundancyObject;
                if (exception)
                {
                    String message = Resources.ErrorCompileUpdateRedundancyOrderedRegisteredAreas;
                    // The message is anchored on the redundancy object, with zero position values
                    // and error severity.
                    RedundancyMessage rm = new RedundancyMessage(nProjectHandle, guidRedObj, 0, 0, 0, message, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                    ((BeforeCompileEventArgs)e).AddMessage(rm);
                }

                // The direct cast requires IRedundancyObject4, which carries DisablePointerChecks,
                // and throws for an implementation without it.
                DetectAndReportUnsafeTypes((IRedundancyObject4)redundancyObject, (BeforeCompileEventArgs)e);
            }
		}

        /// <summary>
        /// Search the compiled data for vfInit For the actual Application in code
        /// </summary>
        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            if (e.ApplicationGuid == Guid.Empty)
            {
                return;
            }

            Int32 nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.ApplicationGuid);

            // Patching only applies when the top-level device's target settings name
            // RedundancyMemoryAllocationCallback as the memory allocation callback. For any other
            // value, or none, the handler returns.
            Guid topLevelDeviceGuid = GetTopLevelDevice(nProjectHandle, mosApp.ObjectGuid);
            if (GetMemoryAllocationCallback(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, topLevelDeviceGuid).Object as IDeviceObject) != RedundancyMemoryAllocationCallback.TypeGuid)
            {
                return;
            }

            // The compiled POU list and the scope are only reachable through ICompileContext12;
            // with any other context nothing is patched.
            ICompileContext12 comcon = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid) as ICompileContext12;
            if (comcon != null)
            {
                foreach (Guid guidChild in mosApp.SubObjectGuids)
                {
                    IMetaObjectStub mosChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
                    if (typeof(IRedundancyObject).IsAssignableFrom(mosChildObject.ObjectType))
                    {
                        IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(mosChildObject.ProjectHandle, mosChildObject.ObjectGuid).Object as IRedundancyObject;
                        // A redundancy object with no registered areas has no instances to add, so
                        // the search moves on to the next child.
                        if (redundancyObject.OrderedRegisteredAreas == null || redundancyObject.OrderedRegisteredAreas.Count == 0)
                        {
                            continue;
                        }

                        // orderCtr counts every compiled POU, including those without a signature,
                        // so vfInitPosition is an index into GetAllCompiledPOUsEx. Example: if the
                        // third POU in that list matches, vfInitPosition is 2.
                        Int32 orderCtr = 0;
                        Int32 vfInitPosition = -1;
                        foreach (ICompiledPOU4 pou in comcon.GetAllCompiledPOUsEx())
                        {
                            ISignature psig = comcon.GetSignatureById(pou.SignatureId);
                            if (psig == null)
                            {
                                orderCtr++;
                                continue;
                            }

                            if (psig.LibraryPath == null || psig.LibraryPath.Length == 0)
                            {
                                // Only POUs outside libraries, with an empty LibraryPath, qualify.
                                // The name is compared case-insensitively, so callback_VFINIT also
                                // matches.
                                if (pou.Name.ToUpperInvariant() == "Callback_vfInit".ToUpperInvariant())
                                {
                                    vfInitPosition = orderCtr;
                                    break;
                                }
                            }
                            orderCtr++;
                        }
                        // Without a user Callback_vfInit there is nothing to patch; the break ends
                        // the loop over the application's children.
                        if (vfInitPosition == -1)
                        {
                            break;
                        }

                        ICompiledPOU4 dissectCall = (ICompiledPOU4)comcon.GetAllCompiledPOUsEx()[vfInitPosition]; // this build: the stand-in's context hands ICompiledPOU

                        // A Callback_vfInit flagged UserAddedToCompile is left unchanged.
                        if (dissectCall.GetFlag(CompiledPOUFlags.UserAddedToCompile) == true)
                        {
                            break;
                        }

                        IScope scope = comcon.CreateGlobalIScope();

                        // Wrapper function to adapt Signature of FunctionBlockInstanceFinder.GetFunctionBlockInstances()
                        // for differences before / since compiler version 3.5.16.0.
                        // (Since 3.5.16.0, the additional parameter object name is needed.)
                        Func<IMetaObjectStub, IVariable3, IEnumerable<String>> getFunctionBlockInstances;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
                        {
                            // since 3.5.16.0: pass the additional parameter
                            getFunctionBlockInstances = (mos2, var) => {
                                // Only POU objects supply their name; for GVLs and other objects
                                // an empty object name is passed.
                                var objectName = typeof(IPOUObject).IsAssignableFrom(mos2.ObjectType) ? mos2.Name : "";
                                return FunctionBlockInstanceFinder.Instance(comcon).GetFunctionBlockInstances(var, objectName );
                            };
                        }
                        else
                        {
                            // before 3.5.16.0: NO additional parameter
                            getFunctionBlockInstances = (mos2, var) => {
                                return FunctionBlockInstanceFinder_BeforeSP16.GetFunctionBlockInstances(null, comcon, mos2, var);
                            };
                        }
                        // Checked after the delegate is chosen; without a global scope no
                        // signatures can be resolved, so the search ends.
                        if (scope == null)
                        {
                            break;
                        }

                        LList<String> luArgsToAdd_InstPaths = new LList<String>();

                        //collect possible fb instances
                        Guid guidRegVariable;
                        IMetaObjectStub mosVariableInVariableList;
                        ISignature[] vars;
                        ISignature regVar;
                        // Each registered area still present in the project contributes its
                        // variables that have no address and are neither system-defined nor
                        // constant. For each such variable, the function-block instance paths
                        // found for it are collected.
                        foreach (Guid guidRedundancyVariable in redundancyObject.OrderedRegisteredAreas)
                        {
                            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidRedundancyVariable) == false)
                            {
                                continue;
                            }
                            guidRegVariable = guidRedundancyVariable;
                            mosVariableInVariableList = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidRegVariable);

                            // FindSignature searches by name and can return several signatures.
                            // The GUID comparison picks the one that belongs to this registered
                            // area.
                            vars = scope.FindSignature(mosVariableInVariableList.Name);
                            regVar = null;
                            if (vars != null)
                            {
                                foreach (ISignature sig in vars)
                                {
                                    if (sig.ObjectGuid == guidRegVariable)
                                    {
                                        regVar = sig;
                                        break;
                                    }
                                }
                            }

                            // check if empty or compile error
                            if (regVar == null || regVar.All.Length == 0)
                            {
                                continue;
                            }
                            foreach (IVariable3 varx in regVar.All)
                            {
                                    if (varx.Address == null)
                                    {
                                        if (varx.GetFlag(VarFlag.SystemDefined) == false && varx.GetFlag(VarFlag.Constant) == false)
                                        {
                                            luArgsToAdd_InstPaths.AddRange(getFunctionBlockInstances(mosVariableInVariableList, varx));
                                        }
                                    }
                                }
                        }

                        // AddVfInitCalls edits dissectCall with calls for the collected instance
                        // paths and reports whether it added anything.
                        Boolean modified = RedundancyExprVisitor.AddVfInitCalls(comcon, dissectCall, luArgsToAdd_InstPaths);

                        // there was no fb instance => no need to set
                        if (!modified)
                        {
                            break;
                        }
                        //now write the changed structure back
                        comcon.GetAllCompiledPOUsEx()[vfInitPosition] = dissectCall;
                        // The edited POU has been stored back at its original index. Returning
                        // rather than breaking ends the handler, so at most one redundancy object
                        // patches Callback_vfInit per compile.
                        return;
                    }
                }
            }
        }

		#endregion

		#endregion

		#region Helpers


                /// <summary>
                /// Finds the Redundancy Objects that correspond to an object
                /// </summary>
                /// <remarks>
                /// For a top level object all redundancy objects of the project are returned,
                /// otherwise the redundancy object of the application above the object.
                /// </remarks>
                /// <param name="mosCurrentObject">The object currently affected</param>
                /// <returns>A list with the GUIDs of the corresponding redundancy objects</returns>
                private static Guid[] FindCorrespondingRedundancyObjects(IMetaObjectStub mosCurrentObject)
                {
                    // Callers treat an empty result as "no redundancy object applies" and write no
                    // flag.
                    LList<Guid> aguidRedObjs = new LList<Guid>();
                    if(mosCurrentObject.ParentObjectGuid == Guid.Empty)
                    {
                        foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(mosCurrentObject.ProjectHandle))
                        {
                            IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosCurrentObject.ProjectHandle, guidObject);
                            if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
                            {
                                aguidRedObjs.Add(guidObject);
                            }
                        }
                    }
                    else
                    {
                        IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosCurrentObject.ProjectHandle, mosCurrentObject.ParentObjectGuid);
                        IMetaObjectStub mosApplication = null;
                        if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
			            {
			                mosApplication = mosParent;
			            }
			            else
			            {
			                // Climbs until an application is found or the root is reached. An
			                // object below no application leaves mosApplication null and yields an
			                // empty array.
			                while (mosParent.ParentObjectGuid != Guid.Empty)
			                {
			                    mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
			                    if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
			                    {
                                    mosApplication = mosParent;
                                    break;
			                    }
			                }
			            }
			            if(mosApplication != null)
			            {
			                // Only the first redundancy object directly under that application is
			                // taken; nested applications are not searched here.
			                foreach ( Guid guidChildObject in mosApplication.SubObjectGuids )
			                {
			                    IMetaObjectStub mosChildObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosApplication.ProjectHandle, guidChildObject);
			                    if ( typeof(IRedundancyObject).IsAssignableFrom( mosChildObject.ObjectType ) )
			                    {
			                        aguidRedObjs.Add(guidChildObject);
			                        break;
			                    }
			                }
			            }
                    }
		            return aguidRedObjs.ToArray();
		        }
		
		        /// <summary>
		        /// Decides from the declaration text alone: the object counts as a program when the
		        /// first operator token the scanner returns is Operator.Program. The POU's name is
		        /// not checked, so any program qualifies, not just one called PLC_PRG.
		        /// </summary>
		        private static Boolean IsPLCPRG(IObject obj)
		        {
		        	if(obj == null)
                    {
                        return false;
                    }			
		
		            IPOUObject pou = obj as IPOUObject;
		            String sDecl = pou.Interface.GetDeclarationSnippet();
		            if(sDecl != null)
		            {
				        IScanner pScanner = APEnvironment.LanguageModelMgr.CreateScanner(sDecl, false, false, false, false);
				        IToken token;
				        Operator op = Operator.nop;
				        while ( pScanner.GetNext(out token) != TokenType.Eof )
				        {
				            if ( token.Type == TokenType.Operator )
				            {
				                op = pScanner.GetOperator(token);
				                break;
				            }
				        }
				        // A declaration with no operator token leaves op at nop, so the result is
				        // false; a null declaration is false as well.
				        return op == Operator.Program;
		            }
		            return false;
		        }

        /// <summary>
        /// Add the subsequent pragma to default/registered area
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="redObjGuid">The redundancy object whose programs and GVLs are updated</param>
        private static void UpdateSubsequentFlagOfGVLsAndPOUs(Int32 nProjectHandle, Guid redObjGuid)
		{
			IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, redObjGuid).Object as IRedundancyObject;

			// Every program and GVL the object lists, local and global, starts as subsequent and
			// loses the flag if any default or project non-redundant area matches it. An area
			// matches by GUID, or by name when its type fits (POU for programs, Gvl for lists).
			// Example: a default POU area named PLC_PRG clears the flag on a program of that name
			// even under another GUID.
			LList<Guid> aguidElementsToReset = new LList<Guid>();
			aguidElementsToReset.AddRange(redundancyObject.GetLocalPrograms());
			aguidElementsToReset.AddRange(redundancyObject.GetGlobalPrograms());

			IMetaObjectStub mosVariableInVariableList;
			Boolean compileSubsequent;
			foreach (Guid guidElement in aguidElementsToReset)
			{
				mosVariableInVariableList = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidElement);

				compileSubsequent = true;
				foreach ( INonRedundantArea default_area in redundancyObject.DefaultNonRedundantAreas )
				{
					if ((default_area.ObjectType == ObjectType.POU && default_area.Name == mosVariableInVariableList.Name)
						||default_area.ObjectGuid == guidElement)
					{
						compileSubsequent = false;
					}
				}
				foreach (INonRedundantArea area in redundancyObject.NonRedundantAreas)
				{
					if ((area.ObjectType == ObjectType.POU && area.Name == mosVariableInVariableList.Name)
						|| area.ObjectGuid == guidElement)
					{
						compileSubsequent = false;
					}
				}

				// A true here can still become false inside WriteSubsequentFlag, depending on the
				// device's memory allocation callback and the object's LibraryName.
				WriteSubsequentFlag(nProjectHandle, redObjGuid, guidElement, compileSubsequent);
			}

			LList<Guid> aGuidsGvls = new LList<Guid>();
			aGuidsGvls.AddRange(redundancyObject.GetLocalGVLs());
			aGuidsGvls.AddRange(redundancyObject.GetGlobalGVLs());
			foreach (Guid guidGVL in aGuidsGvls)
			{
				mosVariableInVariableList = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidGVL);
				compileSubsequent = true;
				foreach (INonRedundantArea default_area in redundancyObject.DefaultNonRedundantAreas)
				{
					if ((default_area.ObjectType == ObjectType.Gvl && default_area.Name == mosVariableInVariableList.Name)
						|| default_area.ObjectGuid == guidGVL)
					{
						compileSubsequent = false;
					}
				}
				foreach (INonRedundantArea area in redundancyObject.NonRedundantAreas)
				{
					if ((area.ObjectType == ObjectType.Gvl && area.Name == mosVariableInVariableList.Name)
						|| area.ObjectGuid == guidGVL)
					{
						compileSubsequent = false;
					}
				}
				WriteSubsequentFlag(mosVariableInVariableList.ProjectHandle, redObjGuid, guidGVL, compileSubsequent);
			}
		}


		/// <summary>
		/// Updates the Redundancy Objects order of mapped variables (blue area) list due to changes in code
		/// </summary>
		/// <param name="redObjGuid">Open an Object from given guid and update the <see cref="IRedundancyObject.OrderedRegisteredAreas"/></param>
		private static void UpdateOrderedRegisteredAreas(Int32 nProjectHandle, Guid redObjGuid)
		{
            // The object is read first and reopened for modification only if the computed order
            // differs. The finally block then either stores the change or rebuilds the language
            // model from the read instance.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, redObjGuid);
            IRedundancyObject redundancyObject = mo.Object as IRedundancyObject;
            try
            {
                // GVLs come before programs, local before global. With no previous order this
                // sequence becomes the registered order as it stands.
                LList<Guid> guidElementsToReset = new LList<Guid>();
                guidElementsToReset.AddRange(redundancyObject.GetLocalGVLs());
                guidElementsToReset.AddRange(redundancyObject.GetGlobalGVLs());
                guidElementsToReset.AddRange(redundancyObject.GetLocalPrograms());
                guidElementsToReset.AddRange(redundancyObject.GetGlobalPrograms());


                List<Guid> lugTemp = new List<Guid>();

                foreach (Guid guidElement in guidElementsToReset)
                {
                    IMetaObjectStub mosStubElement = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidElement);

                    // An element stays registered unless a project non-redundant area has its
                    // GUID, or a default non-redundant area matches its type and name. For POUs a
                    // default match counts only when IsPLCPRG says the POU is a program.
                    Boolean isDefaultArea = true;

                    if (redundancyObject.NonRedundantAreas != null)
                    {
                        foreach (INonRedundantArea area in redundancyObject.NonRedundantAreas)
                        {
                            if (guidElement == area.ObjectGuid)
                            {
                                isDefaultArea = false;
                                break;
                            }
                        }
                    }


                    ObjectType objType = ObjectType.Undefined;
                    if (typeof(GVLObject.IGVLObject).IsAssignableFrom(mosStubElement.ObjectType))
                    {
                        objType = ObjectType.Gvl;
                    }
                    else if (typeof(POUObject.IPOUObject).IsAssignableFrom(mosStubElement.ObjectType))
                    {
                        objType = ObjectType.POU;
                    }

                    if (redundancyObject.DefaultNonRedundantAreas != null)
                    {
                        foreach (INonRedundantArea area in redundancyObject.DefaultNonRedundantAreas)
                        {
                            if ((area.ObjectType == objType && area.Name == mosStubElement.Name) == true)
                            {
                                if (objType == ObjectType.POU)
                                {
                                    if (IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(mosStubElement.ProjectHandle, mosStubElement.ObjectGuid).Object) == true)
                                    {
                                        isDefaultArea = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    isDefaultArea = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (isDefaultArea == true)
                    {
                        lugTemp.Add(guidElement);
                    }
                }

                List<Guid> lugTemp2 = new List<Guid>();

                // With no previous order, the candidates are taken as they come. Otherwise
                // previous entries that are still candidates keep their order, and new candidates
                // are appended. Example: old order [B, A, C] and candidates [A, B, D] give [B, A,
                // D].
                if ((redundancyObject.OrderedRegisteredAreas == null || redundancyObject.OrderedRegisteredAreas.Count == 0)
                    && lugTemp.Count > 0)
                {
                    lugTemp2 = lugTemp;
                }
                else
                {
                    if (redundancyObject.OrderedRegisteredAreas != null)
                    {
                        foreach (var guidReda in redundancyObject.OrderedRegisteredAreas)
                        {
                            if (lugTemp.Contains(guidReda))
                            {
                                lugTemp2.Add(guidReda);
                            }
                        }
                    }

                    foreach (var guidReda in lugTemp)
                    {
                        if (!lugTemp2.Contains(guidReda))
                        {
                            lugTemp2.Add(guidReda);
                        }
                    }
                }

                // Compares element by element. A null list counts as changed only when the new
                // list is non-empty, and an empty old list against an empty new list counts as
                // unchanged.
                Boolean changesMade = false;

                if (redundancyObject.OrderedRegisteredAreas == null)
                {
                    if (lugTemp2.Count > 0)
                    {
                        changesMade = true;
                    }
                }
                else
                {
                    if (redundancyObject.OrderedRegisteredAreas.Count == lugTemp2.Count)
                    {
                        for (int ugI = 0; ugI < redundancyObject.OrderedRegisteredAreas.Count; ++ugI)
                        {
                            if (redundancyObject.OrderedRegisteredAreas[ugI] != lugTemp2[ugI])
                            {
                                changesMade = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        changesMade = true;
                    }
                }
                if (changesMade == true)
                {
                    // Reopened for modification only when the order changed, so no write happens
                    // when nothing differs.
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, redObjGuid);
                    redundancyObject = mo.Object as IRedundancyObject;
                    redundancyObject.OrderedRegisteredAreas = lugTemp2;
                }
            }
			finally
			{
				// When nothing changed, the language model is still removed and put again from the
				// read instance, so it is rebuilt every time this runs before a compile.
				if (mo != null)
				{
				    if (mo.IsToModify == true)
				    {
				        APEnvironment.ObjectMgr.SetObject(mo, true);
				    }
				    else
				    {
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, redObjGuid);
                        //ignore return value ConflictException, as locked language models cannot be updated by design
                        APEnvironment.LanguageModelMgr.PutLanguageModel(mo.Object as ILanguageModelProvider , true);
                    }
				}
			}
		}

        /// <summary>
		/// Write subsequent flag to variable list or POU
		/// </summary>
		/// <param name="nProjectHandle"></param>
        /// <param name="guidRedObj">Guid of the RedundancyObject to be compiled</param>
        /// <param name="objGuid">GVL/PROGRAM whose compiler attribute is to be modified</param>
		/// <param name="bValue">Add the value to the attribute list if <see langword="true"/></param>
		internal static void WriteSubsequentFlag( Int32 nProjectHandle, Guid guidRedObj, Guid objGuid, Boolean bValue )
		{
		    // Single-object form that wraps the GUID in a one-element array for the overload
		    // below.
		    WriteSubsequentFlag(nProjectHandle, new Guid[] { guidRedObj }, objGuid, bValue);
		}

		internal static void WriteSubsequentFlag( Int32 nProjectHandle, Guid[] aGuidsRedObj, Guid objGuid, Boolean bValue )
		{
		    // Writes are limited to the primary project. With no primary project loaded, the call
		    // carries on for any handle.
		    if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if ( APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle )
                {
                    return;
                }
            }

            // A GUID that does not exist in the project is ignored without error.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid) == false)
            {
                return;
            }
            // A true request survives only if a given redundancy object qualifies: its top-level
            // device has no RedundancyMemoryAllocationCallback, or it has one and the object uses
            // RedundancyLib. Example: callback set and LibraryName "Redundancy" gives false;
            // callback set and "RedundancyLib" gives true; Guid.Empty as callback gives true. An
            // empty array turns true into false.
            Boolean bNewValue = bValue;
            if(bNewValue == true)
            {
                bNewValue = false;
                foreach (Guid guidRedObj in aGuidsRedObj)
                {
                    Guid guidTopLevelDevice = GetTopLevelDevice(nProjectHandle, guidRedObj);
                    Guid guidMemoryCallback = GetMemoryAllocationCallback(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidTopLevelDevice).Object as IDeviceObject);
                    IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRedObj).Object as IRedundancyObject;
                    if (guidMemoryCallback != RedundancyMemoryAllocationCallback.TypeGuid || guidMemoryCallback == RedundancyMemoryAllocationCallback.TypeGuid && redundancyObject.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
                    {
                        bNewValue = true;
                        break;
                    }
                }
            }

			IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, objGuid );
			// Programs and GVLs are handled alike; objects of any other type are left untouched.
			if ( typeof(IPOUObject2).IsAssignableFrom( mosObject.ObjectType ) )
			{
				IMetaObject mo = null;
				try
				{
					mo = APEnvironment.ObjectMgr.GetObjectToRead( mosObject.ProjectHandle, mosObject.ObjectGuid );
					// Reopening for modification only on a difference avoids a SetObject on every
					// call with an unchanged value.
					if ( ((IPOUObject2)mo.Object).AddAttributeSubsequent != bNewValue )
					{
						mo = APEnvironment.ObjectMgr.GetObjectToModify( mosObject.ProjectHandle, mosObject.ObjectGuid );
						((IPOUObject2)mo.Object).AddAttributeSubsequent = bNewValue;
					}
				}
				catch { /* Fail silently */ }
				finally
				{
					// Stores only if the reopen succeeded; errors while reading or setting the
					// attribute are swallowed.
					if ( mo != null
						&& mo.IsToModify == true )
					{
						APEnvironment.ObjectMgr.SetObject( mo, true );
					}
				}
			}
			else if ( typeof(IGVLObject4).IsAssignableFrom( mosObject.ObjectType ) )
			{
				IMetaObject mo = null;
				try
				{
					mo = APEnvironment.ObjectMgr.GetObjectToRead( mosObject.ProjectHandle, mosObject.ObjectGuid );
					if ( ((IGVLObject4)mo.Object).AddAttributeSubsequent != bNewValue )
					{
						mo = APEnvironment.ObjectMgr.GetObjectToModify( mosObject.ProjectHandle, mosObject.ObjectGuid );
						((IGVLObject4)mo.Object).AddAttributeSubsequent = bNewValue;
					}
				}
				catch { /* Fail silently */ }
				finally
				{
					if ( mo != null
						&& mo.IsToModify == true )
					{
						APEnvironment.ObjectMgr.SetObject( mo, true );
					}
				}
			}
		}
		
		#region RedundancyDevice
		/// <summary>
		/// Reads the codegenerator memory-allocation-callback target setting for the device's
		/// identification and parses it as a GUID. A null device, a missing entry (whose default is
		/// the Guid.Empty string) and a value that is not a valid GUID all yield Guid.Empty; the
		/// last through the swallowed exception.
		/// </summary>
		internal static Guid GetMemoryAllocationCallback(IDeviceObject device )
		{
			if ( device != null )
			{
				try
				{
					ITargetSettings targSet = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById( device.DeviceIdentification );
					const String sPath = @"codegenerator\memory-allocation-callback";
					String stri = Guid.Empty.ToString();
					return new Guid( targSet.GetStringValue( sPath, stri ) );
				}
				catch { /* Fail silently */ }
			}
			return Guid.Empty;
		}
		/// <summary>
		/// Add LibMan to application, if not exists yet
		/// </summary>
		private static Guid GetOrCreateApplicationLibMan(Int32 nProjectHandle, Guid appGuid, Boolean bCreate)
		{
			// Returns the first direct child that implements ILibManObject. Only when none exists
			// and bCreate is true is a new library manager created; it is named after the factory
			// and its GUID is returned. Otherwise the result is Guid.Empty.
			IMetaObjectStub child;
			foreach ( Guid guidChild in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid).SubObjectGuids )
			{
				child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
				if ( typeof(ILibManObject).IsAssignableFrom( child.ObjectType ) )
				{
					return guidChild;
				}
			}
			if ( bCreate )
			{
				IObjectFactory libManFac = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory( new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}") );
				IObject libMan = libManFac.Create();
				return APEnvironment.ObjectMgr.AddObject( nProjectHandle, appGuid, Guid.NewGuid(), libMan, libManFac.Name );
			}
			return Guid.Empty;
		}

        /// <summary>
        /// Find all redundancy objects in the given application object
        /// </summary>
        /// <param name="nProjectHandle">The ProjectHandle</param>
        /// <param name="appObjGuid">The guid of the application object</param>
        /// <returns></returns>
        private static Guid[] GetRedundancyObjects(Int32 nProjectHandle, Guid appObjGuid)
	    {
		    // Collects redundancy objects directly under the application and, recursively, under
		    // its child applications; other children are not searched. The order follows
		    // SubObjectGuids depth first.
		    LList<Guid> aguidRedObjs = new LList<Guid>();

		    IMetaObjectStub mosObject;
		    foreach (Guid guidChildObject in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appObjGuid).SubObjectGuids)
		    {
		        mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChildObject);
		        if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
		        {
		            aguidRedObjs.Add(guidChildObject);
		        }
				else if ( typeof( IApplicationObject ).IsAssignableFrom( mosObject.ObjectType ) )
				{
					aguidRedObjs.AddRange( GetRedundancyObjects( nProjectHandle, guidChildObject ) );
				}
			}
		    return aguidRedObjs.ToArray();
	    }

        /// <summary>
        /// Returns the first redundancy object directly under the application, without descending
        /// into child applications, or Guid.Empty when there is none.
        /// </summary>
        internal static Guid GetRedundancyObject(Int32 nProjectHandle, Guid appObjGuid)
	    {
		    IMetaObjectStub mosObject;
		    foreach (Guid guidChildObject in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appObjGuid).SubObjectGuids)
		    {
		        mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChildObject);
		        if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
		        {
		            return guidChildObject;
		        }
		    }
		    return Guid.Empty;
	    }

        /// <summary>
        /// Returns the root object above the given object, which is the top level device.
        /// Or the GUID itself, if it is a top-level object.
        /// </summary>
        internal static Guid GetTopLevelDevice(Int32 nProjectHandle, Guid objGuid)
	    {
		    // Follows ParentObjectGuid until it is empty. Example: starting at an application, the
		    // steps are PLC logic, then device, whose parent is empty, so the device's GUID is
		    // returned after two steps.
		    IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
		    while (mosCurrent.ParentObjectGuid != System.Guid.Empty)
		    {
		        mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosCurrent.ParentObjectGuid);
		    }
		    return mosCurrent.ObjectGuid;
	    }

        #region DeviceDescription

        /// <summary>
        /// Reads the device's custom item named Redundancy as XML and copies it into the redundancy
        /// object: root attributes first, then the options, EditorAppearance,
        /// SettingsTabAppearance, redundant-areas and non-redundant-areas elements. Without such an
        /// item every setting gets its default: no pages or tabs, an empty library name, false
        /// flags, and no new default areas.
        /// </summary>
        private static void GetRedundancySettingsFromDevDesc(Int32 nProjectHandle, Guid redObjGuid, Guid devObjGuid)
        {
            LList<String> allowedPages = new LList<String>();
            LList<String> allowedSettingsTabs = new LList<String>();
            Boolean locatedReadonly = false;
            Boolean locatedHidden = false;
            Boolean useSecondLink = false;

            // An empty LibName later selects the default Redundancy library set.
            String lib_placeholder = String.Empty;
            Boolean useProfibus = false;
            // Profibus is written only when UseProfibus parsed, so an absent or unparsable
            // attribute keeps the stored value. The other flags fall back to false instead.
            Boolean updateProfibusSetting = false;

            Boolean disablePointerChecks = false;

            List<INonRedundantArea> nra = new List<INonRedundantArea>();
            List<IRedundantArea> ra = new List<IRedundantArea>();

            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, devObjGuid).Object as IDeviceObject;

            if (device != null)
            {
                // If several items are named Redundancy, each is parsed in turn. A later item only
                // overrides the attributes it carries, and pages, tabs and areas from all of them
                // accumulate.
                foreach (ICustomItem customItem in device.CustomItems)
                {
                    if (customItem.Name == "Redundancy")
                    {
                        XmlDocument doc = new XmlDocument();
                        // LoadXml throws on malformed data. There is no catch in this method, so
                        // the exception reaches the caller before anything is written to the
                        // object.
                        doc.LoadXml(customItem.Data);
                        if (doc.DocumentElement.HasAttribute("UseSecondLink"))
                        {
                            // A value that does not parse as a Boolean leaves useSecondLink false.
                            Boolean.TryParse((String)doc.DocumentElement.GetAttribute("UseSecondLink").ToLowerInvariant(), out useSecondLink);
                        }
                        if (doc.DocumentElement.HasAttribute("LibName"))
                        {
                            lib_placeholder = (String)doc.DocumentElement.GetAttribute("LibName");
                        }
                        if (doc.DocumentElement.HasAttribute("UseProfibus"))
                        {
                            if (Boolean.TryParse((String)doc.DocumentElement.GetAttribute("UseProfibus").ToLowerInvariant(), out useProfibus))
                            {
                                updateProfibusSetting = true;
                            }
                        }
                        if (doc.DocumentElement.HasAttribute("DisablePointerChecks"))
                        {
                            Boolean.TryParse((String)doc.DocumentElement.GetAttribute("DisablePointerChecks").ToLowerInvariant(), out disablePointerChecks);
                        }

                        // Child elements are recognised by exact, case-sensitive names; unknown
                        // elements and non-element nodes such as comments are skipped.
                        XmlNodeList nllefbackage = doc.DocumentElement.ChildNodes;
                        foreach (var nllefbackageelement in nllefbackage)
                        {
                            if (nllefbackageelement is XmlElement)
                            {
                                XmlElement elefbackageelement = nllefbackageelement as XmlElement;
                                if (elefbackageelement.Name == "options")
                                {
                                    if (elefbackageelement.HasAttribute("located-read-only"))
                                    {
                                        // options attributes use Boolean.TryParse as well; any
                                        // value other than true or false in some letter case gives
                                        // false.
                                        Boolean.TryParse((String)elefbackageelement.GetAttribute("located-read-only"), out locatedReadonly);
                                    }
                                    if (elefbackageelement.HasAttribute("located-hide"))
                                    {
                                        Boolean.TryParse((String)elefbackageelement.GetAttribute("located-hide"), out locatedHidden);
                                    }
                                }
                                else if (elefbackageelement.Name == "EditorAppearance")
                                {
                                    XmlNodeList invalid = elefbackageelement.ChildNodes;
                                    foreach (var invalidelement in invalid)
                                    {
                                        if (invalidelement is XmlElement)
                                        {
                                            XmlElement pageelement = invalidelement as XmlElement;
                                            if (pageelement.Name == "ShowEditor")
                                            {
                                                // Empty ShowEditor elements are skipped, and the
                                                // others are stored trimmed.
                                                if (pageelement.InnerText != String.Empty)
                                                {
                                                    allowedPages.Add((String)pageelement.InnerText.Trim());
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (elefbackageelement.Name == "SettingsTabAppearance")
                                {
                                    XmlNodeList invalid = elefbackageelement.ChildNodes;
                                    foreach (var invalidelement in invalid)
                                    {
                                        if (invalidelement is XmlElement)
                                        {
                                            XmlElement pageelement = invalidelement as XmlElement;
                                            if (pageelement.Name == "ShowTab")
                                            {
                                                if (pageelement.InnerText != String.Empty)
                                                {
                                                    allowedSettingsTabs.Add((String)pageelement.InnerText.Trim());
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (elefbackageelement.Name == "redundant-areas")
                                {
                                    XmlNodeList lefbackageChildren = elefbackageelement.ChildNodes;
                                    foreach (var lefbackageChild in lefbackageChildren)
                                    {
                                        if (lefbackageChild is XmlElement)
                                        {
                                            XmlElement lefbackageareaelement = lefbackageChild as XmlElement;
                                            if (lefbackageareaelement.Name == "redundant-area")
                                            {
                                                // An area is added only with a non-empty start and a
                                                // size other than -1. The -1 default marks a size
                                                // attribute that is absent, so such an area is
                                                // dropped.
                                                String lefbackStart = String.Empty;
                                                Int64 lefbackSize = -1;
                                                if (lefbackageareaelement.HasAttribute("start"))
                                                {
                                                    lefbackStart = (String)lefbackageareaelement.GetAttribute("start");
                                                }
                                                if (lefbackageareaelement.HasAttribute("size"))
                                                {
                                                    Int64.TryParse(lefbackageareaelement.GetAttribute("size"), out lefbackSize);
                                                }
                                                if (lefbackStart != String.Empty
                                                    && lefbackSize != -1)
                                                {
                                                    if (ra == null)
                                                    {
                                                        ra = new List<IRedundantArea>();
                                                    }
                                                    ra.Add(new RedundantArea(-1, lefbackStart, lefbackSize, true));
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (elefbackageelement.Name == "non-redundant-areas")
                                {
                                    XmlNodeList lefbackageChildren = elefbackageelement.ChildNodes;
                                    foreach (var lefbackageChild in lefbackageChildren)
                                    {
                                        if (lefbackageChild is XmlElement)
                                        {
                                            XmlElement lefbackageareaelement = lefbackageChild as XmlElement;
                                            if (lefbackageareaelement.Name == "non-redundant-area")
                                            {
                                                String lefbackType = String.Empty;
                                                String lefbackName = String.Empty;
                                                ObjectType objType = ObjectType.Undefined;
                                                if (lefbackageareaelement.HasAttribute("type"))
                                                {
                                                    lefbackType = (String)lefbackageareaelement.GetAttribute("type");
                                                    // type must be exactly POU or GVL, case-sensitive.
                                                    // Another type or an empty name drops the entry.
                                                    if (lefbackType == "POU")
                                                        objType = ObjectType.POU;
                                                    else if (lefbackType == "GVL")
                                                        objType = ObjectType.Gvl;
                                                }
                                                if (lefbackageareaelement.HasAttribute("name"))
                                                {
                                                    lefbackName = (String)lefbackageareaelement.GetAttribute("name");
                                                }

                                                if (objType != ObjectType.Undefined
                                                    && lefbackName != String.Empty)
                                                {
                                                    if (nra == null)
                                                    {
                                                        nra = new List<INonRedundantArea>();
                                                    }
                                                    nra.Add(new NonRedundantArea(-1, lefbackName, objType, true));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            IMetaObject mo = null;
            try
            {
                // All collected values are written in one modify cycle. The area lists from the
                // description are inserted at index 0, after the two Unregister calls have run,
                // ahead of any areas the lists still hold.
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, redObjGuid);
                IRedundancyObject redundancyObject = mo.Object as IRedundancyObject;

                redundancyObject.AllowedPages = allowedPages.ToArray();
                redundancyObject.AllowedSettingsTabs = allowedSettingsTabs.ToArray();
                redundancyObject.LocatedReadonly = locatedReadonly;
                redundancyObject.LocatedHidden = locatedHidden;
                redundancyObject.LibraryName = lib_placeholder;
                redundancyObject.Settings.UseSecondLink = useSecondLink;
                if (updateProfibusSetting == true)
                {
                    redundancyObject.Settings.Profibus = useProfibus;
                }
                ((RedundancyObject)redundancyObject).UnregisterAllDefaultNonRedundantAreasAddedByDevDesc();
                ((RedundancyObject)redundancyObject).UnregisterAllDefaultRedundantAreasAddedByDevDesc();
                redundancyObject.DefaultNonRedundantAreas.InsertRange(0, nra);
                redundancyObject.DefaultRedundantAreas.InsertRange(0, ra);
                ((IRedundancyObject4)redundancyObject).DisablePointerChecks = disablePointerChecks;
            }
            finally
            {
                if (mo != null
                    && mo.IsToModify == true)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                }
            }
        }

        /// <summary>
        /// Returns the first direct child device of the given device whose identification Type is
        /// 32, or Guid.Empty when there is none.
        /// </summary>
        internal static Guid GetProfibusMasterDevice( Int32 nProjectHandle, Guid guidTopLevelDevice )
		{
			IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guidTopLevelDevice );
			IMetaObjectStub mosChild;
			foreach ( Guid guidChild in mosDevice.SubObjectGuids )
			{
				mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guidChild );
				if ( typeof(IDeviceObject).IsAssignableFrom( mosChild.ObjectType ) )
				{
					IMetaObject ch = APEnvironment.ObjectMgr.GetObjectToRead( mosChild.ProjectHandle, mosChild.ObjectGuid );
					if ( ( ch.Object as IDeviceObject ).DeviceIdentification.Type == 32 )
					{
						return ch.ObjectGuid;
					}
				}
			}
			return Guid.Empty;
		}
		/// <summary>
		/// Computes how many bytes the Profibus master's mapped inputs span. It walks the module
		/// tree below the first IO connector with ModuleType 32 and collects IEC addresses of input
		/// parameters and their sub-elements. It then takes the highest offset and rounds that
		/// offset plus its bit size up to whole bytes. Without a master or a connector the result
		/// is 0.
		/// </summary>
		internal static UInt64 GetProfibusInputSizeByte( Int32 nProjectHandle, Guid guidProfibusMaster )
		{
			if ( guidProfibusMaster == Guid.Empty )
			{
				return 0;
			}
			// Starting candidate %IB0. A mapping replaces it only if its offset is strictly
			// greater.
			String sXBType = "%IB0";

			IDeviceObject prof = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, guidProfibusMaster ).Object as IDeviceObject;
			IConnector5 ioConnector = null;
			if ( prof.Connectors != null )
			{
				foreach ( IConnector5 conn in prof.Connectors )
				{
					if ( conn.ConnectorRole == PELTELOR.ElreVia.DeviceObject.ConnectorRole.IoConnector
						&& conn.ModuleType == 32 )
					{
						ioConnector = conn;
						break;
					}
				}
			}
			if ( ioConnector != null )
			{
				LList<String> luMappings = new LList<String>();
				IIoModuleIterator iterator = ioConnector.CreateModuleIterator();
				Int32 nDepth = 0;

				IIoModuleReference moduleRef;
				IConnector5 currentConnector = ioConnector;
				Int32 nCurOffset;
				// Depth-first walk: move to the first child when there is one, otherwise to the
				// next sibling, climbing to parents until a sibling is found. The loop ends once
				// the climb has returned to depth 0.
				while (true)
				{
					moduleRef = iterator.Current;
					// Only connector nodes contribute. Their input parameters come from the host
					// parameter set, read through an editor helper that is disposed after use.
					if (iterator.Current.IsConnector)
					{
						using ( IIoModuleEditorHelper helper = moduleRef.CreateEditorHelper() )
						{
							currentConnector = helper.GetConnector( false ) as IConnector5;
							foreach ( IParameter par in currentConnector.HostParameterSet )
							{
								if ( par.ChannelType == ChannelType.Input )
								{
									if ( par.IoMapping != null )
									{
										luMappings.Add( par.IoMapping.IecAddress );
									}
									if ( par.HasSubElements )
									{
										luMappings.AddRange( CollectMappings( par.SubElements ) );
									}
								}
							}
						}
					}

					if ( iterator.MoveToFirstChild() )
					{
						nDepth += 1;
						//continue loop
						continue;
					}

					// Each failed sibling move climbs one level, so the depth counter mirrors the
					// iterator's distance from the starting connector.
					while ( iterator.MoveToNextSibling() != true
						&& nDepth > 0 )
					{
						iterator.MoveToParent();
						nDepth -= 1;
					}
					if ( nDepth < 1 )
					{
						break;
					}
				}

				nCurOffset = AddressHelper.GetOffset( sXBType );
				foreach ( String map in luMappings )
				{
					Int32 nOff = AddressHelper.GetOffset( map );
					if ( nOff > nCurOffset )
					{
						sXBType = map;
						nCurOffset = nOff;
					}
				}
				// If even the best offset is negative, no size is reported.
				if ( nCurOffset < 0 )
					return 0;

				// Example: a highest offset of 40 with a bit size of 16 gives nSize 56 and exactly
				// 7 bytes. A bit size of 1 gives 41, which is 5 bytes plus a remainder, rounded up
				// to 6.
				Int32 nSize = nCurOffset + (Int32)AddressHelper.GetBitSize( sXBType );
				UInt32 nByteSize = (UInt32) nSize / 8;
				if ( (UInt32) nSize % 8 != 0 )
				{
					nByteSize += 1;
				}
				return nByteSize;
			}
			return 0;
		}
		/// <summary>
		/// Recursively gathers the IEC address of every element and sub-element that has an IO
		/// mapping, each parent before its children.
		/// </summary>
		private static String[] CollectMappings( IDataElementCollection dataElements )
		{
			LList<String> luMappings = new LList<String>();
			foreach ( IDataElement element in dataElements )
			{
				if ( element.IoMapping != null )
				{
					luMappings.Add( element.IoMapping.IecAddress );
				}
				if ( element.HasSubElements )
				{
					luMappings.AddRange( CollectMappings( element.SubElements ) );
				}
			}
			return luMappings.ToArray();
		}

        #endregion DeviceDescription

        #region AddLibraries

        /// <summary>
        /// Ensures that each application above the redundancy object references the chosen
        /// redundancy library, the event manager library and SysTypes, and loads those that are
        /// missing. Unlike the setup in OnObjectAdded it only detects entries and never removes
        /// them.
        /// </summary>
        internal static void AddLibraries(IRedundancyObject ro)
                {
                    String lib_placeholder = REDUNDANCY_LIBRARY_PLACEHOLDER;
                    String lib_namespace = REDUNDANCY_LIBRARY_NAMESPACE;
                    String lib_name = REDUNDANCY_LIBRARY_NAME;
                    String lib_company = REDUNDANCY_LIBRARY_COMPANY;
                    String lib_version = REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING;
                    if (ro.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
                    {
                        lib_placeholder = REDUNDANCYLIB_LIBRARY_PLACEHOLDER;
                        lib_namespace = REDUNDANCYLIB_LIBRARY_NAMESPACE;
                        lib_name = REDUNDANCYLIB_LIBRARY_NAME;
                        lib_company = REDUNDANCYLIB_LIBRARY_COMPANY;
                        lib_version = REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING;
                    }
                    // Walks the same application chain as the setup in OnObjectAdded, starting
                    // from the redundancy object's own meta object.
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ro.MetaObject.ProjectHandle, ro.MetaObject.ObjectGuid);
                    while (mos.ParentObjectGuid != Guid.Empty)
                    {
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                        if (!typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                       	{
                            break;
                        }

                        Guid guidLibMan = RedundancyObjectHelper.GetOrCreateApplicationLibMan(mos.ProjectHandle, mos.ObjectGuid, true);
                        ILibManObject3 libMan = null;
                        Boolean bRedLibFound = false;
                        Boolean bCmpEvtLibFound = false;
                        Boolean bSysTypes = false;

                        if (guidLibMan != Guid.Empty)
                        {
                            libMan = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, guidLibMan).Object as ILibManObject3;
                            if (libMan != null)
                            {
                                ILibManItem[] libs = (libMan != null ? libMan.GetAllLibraries(false) : null);
                                if (libs != null)
                                {
                                    // Any placeholder with a matching name counts as present,
                                    // system library or not.
                                    foreach (ILibManItem libMIt in libs)
                                    {
                                        if (libMIt is IPlaceholderLibManItem)
                                        {
                                            IPlaceholderLibManItem phLibMIt = libMIt as IPlaceholderLibManItem;
                                            if (phLibMIt != null)
                                            {
                                                if (phLibMIt.PlaceholderName == lib_placeholder)
                                                {
                                                    bRedLibFound = true;
                                                }
                                                else if (phLibMIt.PlaceholderName == RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_PLACEHOLDER)
                                                {
                                                    bCmpEvtLibFound = true;
                                                }
                                                else if (phLibMIt.PlaceholderName == RedundancyObjectHelper.SYSTYPES_LIBRARY_PLACEHOLDER)
                                                {
                                                    bSysTypes = true;
                                                }
                                            }
                                        }
                                        else if (libMIt is PELTELOR.ElreVia.LibManObject.IManagedLibManItem)
                                        {
                                            PELTELOR.ElreVia.LibManObject.IManagedLibManItem manLib = libMIt as PELTELOR.ElreVia.LibManObject.IManagedLibManItem;
                                            if (manLib != null)
                                            {
                                                if (manLib.ManagedLibrary != null)
                                                {
                                                    String title = manLib.ManagedLibrary.Title;
                                                    String company = manLib.ManagedLibrary.Company;
                                                    // Managed entries count when namespace, title and
                                                    // company all match. A managed SysTypes entry counts
                                                    // under any of its three titles.
                                                    if (manLib.Namespace == lib_namespace && title == lib_name && company == lib_company)
                                                    {
                                                        bRedLibFound = true;
                                                    }
                                                    else if (manLib.Namespace == CMPEVENTMGR_LIBRARY_NAMESPACE && title == CMPEVENTMGR_LIBRARY_NAME && company == CMPEVENTMGR_LIBRARY_COMPANY)
                                                    {
                                                        bCmpEvtLibFound = true;
                                                    }
                                                    else if (manLib.Namespace == SYSTYPES_LIBRARY_NAMESPACE &&
                                                        (title == SYSTYPES_LIBRARY_NAME || title == SYSTYPESI_LIBRARY_NAME || title == SYSTYPES2I_LIBRARY_NAME) &&
                                                        company == SYSTYPES_LIBRARY_COMPANY)
                                                    {
                                                        bSysTypes = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The same loader calls as in OnObjectAdded add whatever is still missing
                        // to this application.
                        if (bRedLibFound == false)
                        {
                            APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(lib_placeholder, lib_version, mos.ProjectHandle, mos.ObjectGuid, Guid.Empty);
                        }
                        if (bCmpEvtLibFound == false)
                        {
                            APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_PLACEHOLDER, RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING, mos.ProjectHandle, mos.ObjectGuid, Guid.Empty);
                        }
                        if (bSysTypes == false)
                        {
                            APEnvironment.LibraryLoader.LoadSystemLibrary(RedundancyObjectHelper.SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING, mos.ProjectHandle, mos.ObjectGuid, false);
                        }
                    }
                }

        #endregion
        #endregion
        #endregion
    }
}

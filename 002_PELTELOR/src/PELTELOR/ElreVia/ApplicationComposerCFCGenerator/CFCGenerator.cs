using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
	/// <summary>
	/// Generator that builds folders, CFC programs, module calls and IO FB calls; Check validates
	/// without changing the project.
	/// </summary>
	public class CFCGenerator : IGenerator
	{
		public static readonly string	CFC_FOLDER_NAME			= "AC_CFC_Programs";		// module occurrence defined folders

		public static readonly string	CFC_FBCALLS_NAME		= "GVL_CFC_IOFBInstances";	// GVL for fb-instances for IO-calls
		
		#region IGenerator Members

		public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
		{
			CFCGenStructure cfcNew = new CFCGenStructure (args, toplevel);

			if (cfcNew.HasError)
				return false;
		
			foreach (CFCGenObj foCurr in cfcNew.CFCProgramObjs)
			{
				// The check currently only tests whether the associated cfc program objects have a task defined where they should run
				foreach (CFCGenProgram prog in foCurr.AllCFCPrograms)
				{
					// A program with no task would never run, so this aborts the whole check as an
					// error.
					if (prog.FindParentTaskInstance () == null)
					{
						if (prog.StandardCallTask != null)
							args.Logger.Log (ELogSeverity.Error, new LPos (args.ProjectHandle, prog.ParentCFCObj.ModuleInstanceGuid, 0, -1), String.Format (Strings.GenCheck_NoStdTask_2, prog.StandardCallTask, prog.CFCProgramID));
						else
							args.Logger.Log (ELogSeverity.Error, new LPos (args.ProjectHandle, prog.ParentCFCObj.ModuleInstanceGuid, 0, -1), String.Format (Strings.GenCheck_NoCusTask_2, prog.CustomCallTask, prog.CFCProgramID));

						return false;
					}

					// Only a declared but unresolved parent folder is an error; no parent folder
					// ID means the root CFC folder.
					if ((prog.ParentFolderID != null) && (prog.FindParentFolder () == null)) {
						args.Logger.Log (ELogSeverity.Error, new LPos (args.ProjectHandle, prog.ParentCFCObj.ModuleInstanceGuid, 0, -1), String.Format (Strings.GenError_NoParentFolderForProg_2, prog.ParentFolderID, prog.CFCProgramID));
						return false;
					}
				}

				// Module calls need a parent program to run on. When it is not possible to find such an program above the level in the module tree, where also the module call is defined, 
				// then the module call is not concrete
				if (foCurr.ModuleCall != null)
				{
					CFCGenProgram parentProg = foCurr.ModuleCall.FindParentCFCProgram ();
					if (parentProg == null)
					{
						// a parent program doesn't exists and the current object has a module call
						args.Logger.Log (ELogSeverity.Warning, new LPos (args.ProjectHandle, foCurr.ModuleInstanceGuid, 0, -1), Strings.GenCheck_NoMdCall);
					}
				}

				// IO calls need a parent program to run on
				foreach (CFCGenIOCall io in foCurr.AllIOCalls)
				{
					CFCGenProgram parentProg = io.FindParentCFCProgram ();
					if (parentProg == null)
					{
						// a parent program doesn't exists and the current object has an IO call
						args.Logger.Log (ELogSeverity.Warning, new LPos (args.ProjectHandle, io.ParentCFCObj.ModuleInstanceGuid, 0, -1), String.Format (Strings.GenCheck_NoIOCall_1, io.IOID));
					}
				}

				// Folders must be defined in the right order, because we can only define a new folder in an existing one (i.e. define the parent first)
				foreach (CFCGenFolder folder in foCurr.AllFolders) {
					if ((folder.ParentFolderID != null) && (folder.FindParentFolder () == null)) {
						// a declared parent ID is defined and a parent cfc cannot be found.
						args.Logger.Log (ELogSeverity.Error, new LPos (args.ProjectHandle, folder.ParentCFCObj.ModuleInstanceGuid, 0, -1), String.Format (Strings.GenError_NoParentFolderForFolder_2, folder.ParentFolderID, folder.FolderID));
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs folders, programs, then calls in that order, because programs need their folders'
		/// Guids and calls need the programs' POU Guids.
		/// </summary>
		public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
		{
			cleanup = new CFCGenCleanUp ();

			// retrieve generator information from old (or give an empty properties set)
			CFCGenStoredData cfcStoredOld = null;
			CFCGenStoredData cfcStoredNew = new CFCGenStoredData ();

			// First run: an empty store makes every object count as new.
			if (storedData == null)
			{
				cfcStoredOld = new CFCGenStoredData ();					
			}
			else
			{
				cfcStoredOld = (CFCGenStoredData)storedData;
			}

			// Initialize the current structure that declares the defintions and calls in the tree to be generated.
			CFCGenStructure cfcNew = new CFCGenStructure (args, toplevel);

			if (cfcNew.HasError)
				return false;
		
			// Create the folders
			if (!CreateFolders (args, cfcNew, cfcStoredOld, cfcStoredNew))
				return false;
			
			// Create the correct CFC programs
			if (!CreateCFCPrograms (args, cfcNew, cfcStoredOld, cfcStoredNew) || cfcNew.HasError)
				return false;

			// Create the CFC objects and calls for the module calls
			if (!CreateModuleAndIOCalls (args, cfcNew, cfcStoredOld, cfcStoredNew) || cfcNew.HasError)
				return false;

			// Remove all CFC programs (resp. CFC container-POUs) that cannot be found now
			Guid gdDummy = Guid.Empty;
			// Old entries not re-registered in the new store during this run belong to programs
			// that are no longer generated.
			var removePous =	from kvp in cfcStoredOld.AllGuidNamePairsForCFCs
								where !cfcStoredNew.TryToGetCFCGuid (kvp.Key, kvp.Value, out gdDummy) 
								select kvp;
			
			foreach (KeyValuePair<Guid,string> actKVP in removePous) {
				Guid gdCFC = Guid.Empty;

				// Objects the user already deleted are skipped.
				if (cfcStoredOld.TryToGetCFCGuid (actKVP.Key, actKVP.Value, out gdCFC) && GH.OM.ExistsObject (args.ProjectHandle, gdCFC)) {
					// Every cfc-container-POU can be associated to exactly one application. We get this application.
					IApplicationObject app = GH.GetParentApplication (args.ProjectHandle, gdCFC);

					// We have to remove the POU from all tasks it is occuring in (otherwise the delete fails)
					RemoveTaskCallForCFCObject (args, app, gdCFC, actKVP.Value);

					// Instead of actually deleting the CFC program, we remove the name to one that is unused that it 
					// behaves as an independent element, when the user insert a call himself.
					IMetaObjectStub moCFC = GH.OM.GetMetaObjectStub (args.ProjectHandle, gdCFC);
					// Renamed instead of deleted so a call inserted by the user keeps a standalone
					// object; the unique name keeps it from colliding with regenerated programs.
					string sNewCFCPOUName = GH.GetUniquePOUName (args.ProjectHandle, app.MetaObject.ObjectGuid, moCFC.Name);
					GH.OM.RenameObject (args.ProjectHandle, gdCFC, sNewCFCPOUName);
				}
			}

			// Set new store data
			storedData = cfcStoredNew;

			return true;
		}

		public bool CreateCFCPrograms (IGeneratorArgs args, CFCGenStructure cfcStruct, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			foreach (CFCGenObj foCurr in cfcStruct.CFCProgramObjs)
			{
				foreach (CFCGenProgram cfcProg in foCurr.AllCFCPrograms) {
					// create the COM-Objects for CFC POUs
					Guid gdParentApp = cfcProg.GetParentApplication ();
					// GetParentApplication has already logged an error for this case.
					if (gdParentApp == Guid.Empty)
						continue;

					// Once any error is logged, remaining programs are skipped but the loop still
					// ends, and the result reports the failure.
					if (cfcStruct.HasError)
						continue;

					Guid gdParentFolder = Guid.Empty;
					CFCGenFolder cfcParentFolder = cfcProg.FindParentFolder ();
					if (cfcParentFolder != null)
						gdParentFolder = cfcParentFolder.FolderGuid;
					else
						gdParentFolder = CreateFolderIfNecessary (args, gdParentApp, null, cfcStoredOld, cfcStoredNew);


					// try to retrieve guid from old store data
					string cfcName = cfcProg.GetCFCProgramName ();
					Guid gdCurrCFC;

					// The stored Guid is reused only if the object still exists, so a program
					// deleted by the user is created again.
					if (!cfcStoredOld.TryToGetCFCGuid (foCurr.ModuleInstanceGuid, cfcName, out gdCurrCFC) || !GH.OM.ExistsObject (args.ProjectHandle, gdCurrCFC))
					{
						// if not found => create new one and store it
						gdCurrCFC = COH.CreateCFCPOU (args, gdParentApp, gdParentFolder, cfcName);
					}

					cfcProg.SetCFCObject (gdCurrCFC);
					cfcStoredNew.SetCFCGuidForInstance (foCurr.ModuleInstanceGuid, cfcName, gdCurrCFC);

					// Add the cfc POU to the task where it should be run, if it isn't already contained in it
					ITaskObject taskObj = cfcProg.GetParentTask ();
					// Matched by name, so the POU is never added twice to the same task.
					if ((taskObj != null) && !COH.TaskContainsCFC (taskObj, cfcName))
					{
						COH.AddPOUToTaskAction (args, taskObj, cfcName);
					}
				}

			}
			
			return !cfcStruct.HasError;
		}

		public bool CreateFolders (IGeneratorArgs args, CFCGenStructure cfcStruct, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			foreach (CFCGenObj foCurr in cfcStruct.FolderObjs)
			{
				foreach (CFCGenFolder folderCurr in foCurr.AllFolders) {
					// create the COM-Folders for external structure and application.
					Guid gdParentApp = folderCurr.GetParentApplication ();
					if (gdParentApp == Guid.Empty || cfcStruct.HasError)
						continue;

					Guid gdCurrFolder = CreateFolderIfNecessary (args, gdParentApp, folderCurr, cfcStoredOld, cfcStoredNew);
					folderCurr.SetFolderObject (gdCurrFolder);
				}

			}
			return !cfcStruct.HasError;
		}

		/// <summary>
		/// All instances are processed even after a failure; the combined result is false if any
		/// step failed.
		/// </summary>
		public static bool CreateModuleAndIOCalls (IGeneratorArgs args, CFCGenStructure cfcStruct, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			bool bRes = true;

			foreach (CFCGenObj foCurr in cfcStruct.ModuleCallObjs)	{

				// Create or update a module call inside the associated CFC program
				CFCGenModuleCall modCall;
				bool bModCallNewlyCreated;

				// Returns false when the instance has no module call, then modCall is null and is
				// passed on as such.
				bRes &= CreateModuleCallIfPossible (args, foCurr, cfcStruct, cfcStoredOld, cfcStoredNew, out modCall, out bModCallNewlyCreated);

				// Create the correct IO function block calls and their callers
				bRes &= CreateIOFBCallsIfPossible (args, modCall, bModCallNewlyCreated, cfcStruct, cfcStoredOld, cfcStoredNew);

				// Update the pin settings of the function calls if this is wanted
				bRes &= COH.UpdateCFCModuleCallSettingsForParamsAndIOs (args, modCall, bModCallNewlyCreated);
			}

			return bRes;
		}

		public static bool CreateModuleCallIfPossible (IGeneratorArgs args, CFCGenObj genObj, CFCGenStructure cfcStruct, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew, out CFCGenModuleCall modCall, out bool bModCallNewlyCreated) {
			if (genObj.ModuleCall != null)
			{
				bModCallNewlyCreated = false;
				modCall = genObj.ModuleCall;

				// Modul calls need a parent program to be called from

				CFCGenProgram cfcProg = modCall.FindParentCFCProgram ();
				// A missing parent program is already reported as a warning by Check, so true
				// keeps it from failing the run.
				if (cfcProg == null || cfcProg.CFCPOUGuid == Guid.Empty || cfcStruct.HasError) {
					// there was an error somewhere and/or the parent program doesn't exists
					return true;
				}
				
				// Try to find the CFC call and create it if it doesn't exists
				ICFCObject cfcCall = COH.FindCFCElementOfModuleCall (args.ProjectHandle, cfcProg, modCall);
				if (cfcCall == null)
				{
					bModCallNewlyCreated = true;
					COH.AddModuleCallToCFCProgram (args, cfcProg, modCall);
				}
				else if (args.Settings is CFCGeneratorSettings && ((CFCGeneratorSettings) args.Settings).RegeneratePins) {
					// It exists. We may have to update the pins.
					COH.UpdateModuleCallInCFCProgram (args, cfcProg, modCall);
				}
				return true;
			}
			modCall = null;
			bModCallNewlyCreated = false;
			return false;
		}

		public static bool CreateIOFBCallsIfPossible (IGeneratorArgs args, CFCGenModuleCall modCall, bool bModCallNewlyCreated, CFCGenStructure cfcStruct, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			CFCGenObj genObj = modCall.ParentCFCObj;
			
			if (!Fun.IsEmpty (genObj.AllIOCalls)) {
				// A CFC container exists and the module call is placed and there are entries, which ask for fb-calls
				foreach (CFCGenIOCall io in genObj.AllIOCalls) {
					
					// Fb-calls need a parent program to be called from
					
					CFCGenProgram cfcProg = io.FindParentCFCProgram ();
					if (cfcProg != null) 
					{
						Guid gdParentApp = cfcProg.GetParentApplication ();
						if (gdParentApp == Guid.Empty || cfcStruct.HasError)
							continue;
						
						// retrieve the GVL for the fb-calls or create it if it doesn't exists
						Guid gdRootFolder = CreateFolderIfNecessary (args, gdParentApp, null, cfcStoredOld, cfcStoredNew);
						Guid gdGVL = CreateFBGVLIfNecessary (args, gdParentApp, gdRootFolder, cfcStoredOld, cfcStoredNew);
						io.FBGVLGuid = gdGVL;
						
						// Check whether there is a function block for this IO already in the gobal fb-call-variable list for calls
						if (!CGH.IOCallFBExistsInFBGVL (args.ProjectHandle, io)) {
							CGH.DelcareIOCallFBinFBGVL (args, io);
						}
						
						bool bIOCallNewlyCreated = false;
						
						// Try to find the ICFCObject for the IO-Call
						ICFCObject ioCall = COH.FindCFCElementOfIOCall (args.ProjectHandle, cfcProg, io);
						if (ioCall == null)
						{
							bIOCallNewlyCreated = true;
							COH.AddIOCallToCFCProgram (args, cfcProg, io, modCall);
						}
						
						// Now set connection only when submodule call is newly created or the io call doesn't exists
						// If the module call was existing and the IO already had a connection to it, nothing is to do.
						if ((COH.FindCFCConnectionOfIOToModuleCall (args.ProjectHandle, cfcProg, io, modCall) == null) && (bModCallNewlyCreated || bIOCallNewlyCreated)) {
							COH.AddIOModuleCallConnectionToCFCProgram (args, cfcProg, io, modCall);
						}					
					}
				}
				
			}
			
			return true;
		}

		/// <summary>
		/// With a null folder this returns the root AC_CFC_Programs folder of the application;
		/// otherwise it first makes sure each parent exists, recursing up the folder chain.
		/// </summary>
		private static Guid CreateFolderIfNecessary (IGeneratorArgs args, Guid gdApp, CFCGenFolder folder, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			Guid gdParentFolder = Guid.Empty;
			string strFolderID = null;
			string strFolderName = null;
			if (folder == null) {
				gdParentFolder = gdApp;

				strFolderID = CFC_FOLDER_NAME;
				strFolderName = CFC_FOLDER_NAME;
			}
			else {
				if (folder.ParentFolderID == null)
					gdParentFolder = CreateFolderIfNecessary (args, gdApp, null, cfcStoredOld, cfcStoredNew);
				else {
					CFCGenFolder parFolder = folder.FindParentFolder ();
					// An unresolved parent leaves the parent Guid empty, so no folder is created
					// and Guid.Empty is returned.
					if (parFolder != null)
						gdParentFolder = CreateFolderIfNecessary (args, gdApp, parFolder, cfcStoredOld, cfcStoredNew);
				}
				strFolderID = folder.GetFolderUniqueID ();
				strFolderName = folder.GetFolderUniqueID ();
			}

			Guid gdCurrFolder = Guid.Empty;
			
			if (gdParentFolder != Guid.Empty) {
				// An object application for the folder was found. Now we have to create (and store it) or retrieve (and restore it) the folder
				
				if ((cfcStoredNew.TryToGetFolderForApp (gdApp, strFolderID, out gdCurrFolder) || cfcStoredOld.TryToGetFolderForApp (gdApp, strFolderID, out gdCurrFolder)) &&
				    GH.OM.ExistsObject (args.ProjectHandle, gdCurrFolder)) {
					cfcStoredNew.SetFolderGuidForApp (gdApp, strFolderID, gdCurrFolder);
				}
				else {
					// the historic information is missing or the folder doesn't exists any proper
					gdCurrFolder = CGH.CreateFolder (args, gdApp, gdParentFolder, strFolderName);
					cfcStoredNew.SetFolderGuidForApp (gdApp, strFolderID, gdCurrFolder);
				}
			}

			return gdCurrFolder;
		}

		/// <summary>
		/// There are situations were it is necessary to remove a prog to task assignment
		/// </summary>
		private static void RemoveTaskCallForCFCObject (IGeneratorArgs args, IApplicationObject appObj, Guid gdCFC, string cfcName) 
		{
			// Iterate over all child guids to see whether there is a task configuration object
			foreach (Guid gdChild in appObj.MetaObject.SubObjectGuids) {
				IMetaObjectStub moChild = GH.OM.GetMetaObjectStub (args.ProjectHandle, gdChild);
				
				// Only task configuration children of the application are searched for tasks.
				if (typeof (ITaskConfigObject).IsAssignableFrom (moChild.ObjectType))
				{
					// For every task we first look whether the POU is containted insite our name
					ITaskConfigObject taskConf = GH.Resolve<ITaskConfigObject> (args.ProjectHandle, moChild.ObjectGuid);
					foreach (ITaskObject task in taskConf.Tasks) {
						IPouObject calledPOU = null;
						foreach (IPouObject pou in task.POUs)
						{
							// POU names compare without case sensitivity.
							if (GH.StrEqI(pou.Name, cfcName)) {
								calledPOU = pou;
								break;
							}
						}
						if (calledPOU != null) {
							// Only one task can contain the POU
							COH.RemovePOUFromTaskAction (args, task, calledPOU.Name);
							// Stops after the first match, so the POU is removed from at most one
							// task.
							return;
						}
					}
				}
			}
		}

		private static Guid CreateFBGVLIfNecessary (IGeneratorArgs args, Guid gdApp, Guid gdFolder, CFCGenStoredData cfcStoredOld, CFCGenStoredData cfcStoredNew) {
			Guid gdGVL;
			// The new store first, so all IO calls of one application share a single GVL created
			// in this run.
			if ((cfcStoredNew.TryToGetFBGVLForApp (gdApp, out gdGVL) || cfcStoredOld.TryToGetFBGVLForApp (gdApp, out gdGVL)) && GH.OM.ExistsObject (args.ProjectHandle, gdGVL))
			{
				cfcStoredNew.SetFBGVLGuidForApp (gdApp, gdGVL);
			}
			else {
				// no GVL exists -> create new one
				gdGVL = CGH.CreateGVL (args, gdApp, gdFolder, CFC_FBCALLS_NAME);
				cfcStoredNew.SetFBGVLGuidForApp (gdApp, gdGVL);
			}

			return gdGVL;
		}

		#endregion
	}

	//====================================================================================================

	public class CFCGeneratorFactory : IGeneratorFactory2
	{
		public static readonly Guid CFC_GEN_GUID = new Guid("{8C48FCAD-1761-4607-8089-162E4FE23095}");
		public static readonly Guid STD_GEN_GUID = new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");

		public Guid[] Before
		{
			get { return new Guid[] { }; }
		}

		public IGenerator Create()
		{
			return new CFCGenerator();
		}

		public IGeneratorSettings CreateDefaultSettings() {
			return new CFCGeneratorSettings ();
		}

		public IGeneratorSettingsEditor CreateSettingsEditor()
		{
			return new CFCGeneratorSettingsEditor();
		}

		public Guid[] DependsOn
		{
			// Runs after the standard generator, which this one requires.
			get { return new Guid[] { STD_GEN_GUID }; }
		}

		public string DisplayDescription
		{
			get { return Strings.Gen_Desc; }
		}

		public string DisplayName
		{
			get { return Strings.Gen_Name; }
		}

		public Guid Guid
		{
			get { return CFC_GEN_GUID; }
		}
	}
}

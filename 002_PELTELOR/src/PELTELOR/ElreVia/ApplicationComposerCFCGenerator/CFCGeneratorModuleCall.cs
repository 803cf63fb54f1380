using System;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
	/// <summary>
	/// Describes how one module instance is called: resolves the preferred program ID at
	/// construction and logs an error against the instance when no proper module call data is
	/// found.
	/// </summary>
	public class CFCGenModuleCall
	{
		private CFCGenObj m_ParentCFCObj;

		private string m_PrefferedProgramID;

		public CFCGenModuleCall (CFCGenObj parentCFCObj) {
			IModuleInstanceObject mio = parentCFCObj.ModuleInstanceObject;

			m_ParentCFCObj = parentCFCObj;

			// On failure the object is still constructed, so PreferredProgramID may be null;
			// FindParentCFCProgram then falls back to the first program of the nearest ancestor.
			if (!CGH.GetModuleCallData (mio, out m_PrefferedProgramID))
			{
				m_ParentCFCObj.CFCGenStructure.LogError (m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoProperModuleCall);
			}
		}

		#region Properties

		public string PreferredProgramID
		{
			get {
				return m_PrefferedProgramID;
			}
		}

		public CFCGenObj ParentCFCObj
		{
			get {
				return m_ParentCFCObj;
			}
		}

		#endregion

		/// <summary>
		/// Tries to find a CFC program container for the module instance defined by this object. If the preferred program-ID
		/// is not null, then the program defined by it is taken if possible. When there is no preferred program-ID, then the
		/// first program on the parent modul instance is taken. The procedure runs thew the tree of the parent module instances.
		/// </summary>
		/// <returns>The parent program object or null when there is no program.</returns>
		public CFCGenProgram FindParentCFCProgram () {
			IModuleInstance miCurr = m_ParentCFCObj.ModuleInstanceObject;

			// Walks from the instance itself up to the root; the instance's own programs are tried
			// before any ancestor's.
			while (miCurr != null) {
				CFCGenObj foCurr = m_ParentCFCObj.CFCGenStructure.GetCFCGenObjForModuleInstance (miCurr.InstanceGuid);
				
				if ((foCurr != null) && foCurr.CreatesCFCPrograms) {
					// With a preferred ID, an ancestor lacking that program is skipped and the
					// search goes on upward instead of taking another program.
					CFCGenProgram prog = (PreferredProgramID != null) ? foCurr.GetCFCProgram (PreferredProgramID) : Fun.First (foCurr.AllCFCPrograms);
					if (prog != null)
						return prog;
				}
				miCurr = miCurr.Parent;
			}
			return null;
		}

		/// <summary>
		/// Returns the FB type placed in the CFC program for this module call.
		/// </summary>
		public string GetFBTypeOfModuleInstance () {
			// at first we search is there is a CFC-POU defined statically in the current application
			string sModulePath = ACH.MH.GetInstancePath (m_ParentCFCObj.ModuleInstanceObject).Replace ("/", "_");

			Guid[] allPOUsStatic = GH.OM.GetAllObjects (m_ParentCFCObj.CFCGenStructure.ProjectHandle, "AC_" + sModulePath);

			foreach (Guid gd in allPOUsStatic)
			{
				IMetaObjectStub moCurr = GH.OM.GetMetaObjectStub (m_ParentCFCObj.CFCGenStructure.ProjectHandle, gd);
				// Only a POU counts; other objects that happen to carry the same name are ignored.
				if (typeof (IPOUObject).IsAssignableFrom (moCurr.ObjectType))
					return  "AC_" + sModulePath; 			// A POU with "AC_module path as name found -> we will use this POU
			}

			// otherwise the declaration given in the module instance definition is taken
			return ACH.GenH.GetQualifiedFBName (m_ParentCFCObj.CFCGenStructure.ProjectHandle, m_ParentCFCObj.ModuleInstanceObject.MetaData.FBDeclaration);
		}

		/// <summary>
		/// The false argument is passed through unchanged to GetInstFBPath.
		/// </summary>
		public string GetModuleFBInstPath () {
			IModuleRepository mr = ACH.MH.GetModuleRepository ();
			return ACH.GenH.GetInstFBPath (mr, m_ParentCFCObj.ModuleInstanceObject, false);
		}
	}

	/// <summary>
	/// The information for a pou-call for a module ocurrence can that is used to
	/// handle an input or output of the the module occurrence (unspecified) external.
	/// Therefor, the called POU has either to be a function block or an inline implementsent.
	/// 
	/// The structure supports also variable number of parameters of a modul occurrence.
	/// </summary>
	public class CFCGenIOCall
	{
		private CFCGenObj m_ParentCFCObj;

		private string m_IOID;

		private IDecl m_FB;

		private string m_PrefferedProgramID;

		private string m_FBInstanceBaseName;

		private EModuleIo m_Dir;

		/// <summary>
		/// Stays Guid.Empty until CreateIOFBCallsIfPossible assigns the GVL that holds the FB
		/// instance.
		/// </summary>
		private Guid m_gdFBGVL;		// Module occurrences can share a common GVL for FB instances

		public CFCGenIOCall (CFCGenObj parentCFCObj, string ioID) {
			IModuleInstanceObject mio = parentCFCObj.ModuleInstanceObject;

			m_ParentCFCObj = parentCFCObj;

			m_IOID = ioID;

			m_gdFBGVL = Guid.Empty;
			
			// On failure FB, the preferred program ID, the base name and the direction may stay at
			// their defaults; the error is logged against the module instance.
			if (!CGH.GetIOCallData (mio, ioID, out m_FB, out m_PrefferedProgramID, out m_FBInstanceBaseName, out m_Dir))
			{
				m_ParentCFCObj.CFCGenStructure.LogError (m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoProperFBCall);
			}
		}

		#region Properties

		public string IOID {
			get {
				return m_IOID;
			}
		}

		public IDecl FB {
			get {
				return m_FB;
			}
		}

		public string PreferredProgramID {
			get {
				return m_PrefferedProgramID;
			}
		}

		public string FBInstanceBaseName {
			get {
				return m_FBInstanceBaseName;
			}
		}

		public EModuleIo Dir {
			get {
				return m_Dir;
			}
		}

		public CFCGenObj ParentCFCObj
		{
			get {
				return m_ParentCFCObj;
			}
		}

		public Guid FBGVLGuid {
			get {
				return m_gdFBGVL;
			}
			set {
				m_gdFBGVL = value;
			}
		}

		#endregion

		/// <summary>
		/// Tries to find a CFC program container for the module instance defined by this object. If the preferred program-ID
		/// is not null, then the program defined by it is taken if possible. When there is no preferred program-ID, then the
		/// first program on the parent modul instance is taken. The procedure runs thew the tree of the parent module instances.
		/// </summary>
		/// <returns>The parent program object or null when there is no program.</returns>
		public CFCGenProgram FindParentCFCProgram () {
			// Same upward search as for module calls: a preferred ID that an ancestor lacks makes
			// the search continue upward.
			IModuleInstance miCurr = m_ParentCFCObj.ModuleInstanceObject;

			while (miCurr != null) {
				CFCGenObj foCurr = m_ParentCFCObj.CFCGenStructure.GetCFCGenObjForModuleInstance (miCurr.InstanceGuid);
				
				if ((foCurr != null) && foCurr.CreatesCFCPrograms) {
					CFCGenProgram prog = (PreferredProgramID != null) ? foCurr.GetCFCProgram (PreferredProgramID) : Fun.First (foCurr.AllCFCPrograms);
					if (prog != null)
						return prog;
				}
				miCurr = miCurr.Parent;
			}
			return null;
		}

		/// <summary>
		/// Builds an FB instance name unique across the whole structure, e.g. base "Valve", IO
		/// "In1" gives "IO_Valve_0_In1", then "IO_Valve_1_In1" if taken by another call.
		/// </summary>
		public string GetIOFBName () {
			uint num = 0;
			// Without a configured base name the module's instance name is used.
			string baseName = (FBInstanceBaseName != null) ? FBInstanceBaseName : m_ParentCFCObj.ModuleInstanceObject.InstanceName; 
			string name = string.Format ("IO_{0}_{1}_{2}", baseName, num.ToString (), IOID);
			CFCGenIOCall checkCall;
			// A name already registered to this same call is reused, so repeated calls return the
			// same name instead of counting upward.
			while (m_ParentCFCObj.CFCGenStructure.IOCallFBNameExists (name, out checkCall) && !ReferenceEquals (checkCall, this)) {
				num++;
				name = string.Format ("IO_{0}_{1}_{2}", baseName, num.ToString (), IOID);
			}

			// Registers the name so later calls for other IOs see it as taken.
			m_ParentCFCObj.CFCGenStructure.SetIOCallFBName (name, this);

			return name;
		}

		public string GetIOFBType () {
			return ACH.GenH.GetQualifiedFBName (m_ParentCFCObj.CFCGenStructure.ProjectHandle, m_FB);
		}
	}

	/// <summary>
	/// Describes a folder declared by a module instance; its object Guid is filled in once the
	/// folder exists.
	/// </summary>
	public class CFCGenFolder
	{
		private CFCGenObj m_ParentCFCObj;

		private string m_FolderID;

		private string m_ParentFolderID;


		private Guid m_gdFolder;

		public CFCGenFolder (CFCGenObj parentCFCObj, string folderID) {
			IModuleInstanceObject mio = parentCFCObj.ModuleInstanceObject;

			m_ParentCFCObj = parentCFCObj;

			m_FolderID = folderID;

			// Empty until SetFolderObject is called by CreateFolders.
			m_gdFolder = Guid.Empty;

			// On failure ParentFolderID may be null, so the folder is placed directly under the
			// root CFC folder.
			if (!CGH.GetFolderData (mio, folderID, out m_ParentFolderID))
			{
				m_ParentCFCObj.CFCGenStructure.LogError (m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoProperDecl);
			}
		}

		#region Properties

		public string FolderID
		{
			get {
				return m_FolderID;
			}
		}

		public string ParentFolderID
		{
			get {
				return m_ParentFolderID;
			}
		}

		public Guid FolderGuid
		{
			get {
				return m_gdFolder;
			}
		}

		public CFCGenObj ParentCFCObj
		{
			get {
				return m_ParentCFCObj;
			}
		}

		#endregion

		public void SetFolderObject (Guid gdFolder) {
			m_gdFolder = gdFolder;
		}

		/// <summary>
		/// Tries to find the parent folder with the parent folder ID of this folder in the tree of the parent module instances.
		/// If there is no parent folder ID or no such folder can be found, null is returned.
		/// </summary>
		/// <returns>The parent declartion of the folder or null when there is none.</returns>
		public CFCGenFolder FindParentFolder () {
			IModuleInstance miCurr = m_ParentCFCObj.ModuleInstanceObject;

			while (miCurr != null) {
				CFCGenObj foCurr = m_ParentCFCObj.CFCGenStructure.GetCFCGenObjForModuleInstance (miCurr.InstanceGuid);
				
				// Only instances that declare folders are searched; the first one owning
				// ParentFolderID wins, nearest first.
				if ((foCurr != null) && foCurr.CreatesFolders) {
					CFCGenFolder parentFolder = (ParentFolderID != null) ? foCurr.GetFolder (ParentFolderID) : null;

					if (parentFolder != null)
						return parentFolder;
				}
				miCurr = miCurr.Parent;
			}
			return null;
		}

		/// <summary>
		/// Gets a unique ID for the folder. This ID is the path and the ID of the folder.
		/// </summary>
		public string GetFolderUniqueID () {
			IModuleInstanceObject mio = m_ParentCFCObj.ModuleInstanceObject;
			// Instance path plus folder ID, e.g. path "Line/Pump1", ID "Ctrl" gives
			// "Line_Pump1_Ctrl"; used as both storage key and folder name.
			return ACH.MH.GetInstancePath (mio).Replace ("/", "_") + "_" + this.FolderID;
		}

		/// <summary>
		/// Tries to find the id of the parent application. It follows the parent paths until an instance can be resolved.
		/// Then it returns the object guid of its root. It logs an error when no parent application can be found.
		/// </summary>
		public Guid GetParentApplication () {
			IModuleInstance miCurr = m_ParentCFCObj.ModuleInstanceObject;

			// Climbs to the root module instance; the application is taken from that root's
			// top-level home.
			while (miCurr.Parent != null)
				miCurr = miCurr.Parent;

			// miCurr starts from the module instance and only moves to non-null parents, so this
			// branch is the one taken.
			if (miCurr != null) {
				IModuleInstanceObject mioCurr = GH.Resolve<IModuleInstanceObject> (m_ParentCFCObj.CFCGenStructure.ProjectHandle, miCurr.InstanceGuid);	
				return ACH.MH.GetToplevelHome (mioCurr);
			}
			else {
				m_ParentCFCObj.CFCGenStructure.LogError (m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoParentApp);
				return Guid.Empty;
			}
		}
	}
}

/*
 * Builds, from the top-level module instances, a plan of what CFC programs, module call, IO calls
 * and folders each instance asks the generator for. CFCGenStructure walks the whole instance tree
 * once in its constructor. It creates a CFCGenObj for every instance with generator declaration or
 * instance data and exposes filtered views by kind of output. Each CFCGenObj reads its sources
 * into dictionaries keyed by upper-cased ID. CFCGenProgram later resolves its task, application,
 * name and folder on demand by walking up parent instances. Errors from all of these go through
 * the shared structure, which records that one occurred.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.GVLObject;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>
    /// Owns the generator objects for one run, keyed by module instance Guid, plus the error flag
    /// and the IO call FB name registry they share.
    /// </summary>
    public class CFCGenStructure
    {
        IGeneratorArgs m_Args;
        IEnumerable<IModuleInstance> m_Toplevel;
        IDictionary<Guid, CFCGenObj> m_CFCObjs;
        IEnumerable<CFCGenObj> m_CFCProgramObjs;
        IEnumerable<CFCGenObj> m_ModuleCallObjs;
        IEnumerable<CFCGenObj> m_IOCallObjs;
        IEnumerable<CFCGenObj> m_FolderObjs;
        /// <summary>
        /// Keyed by FB name exactly as given, without the upper-casing used by the per-instance
        /// tables.
        /// </summary>
        IDictionary<string, CFCGenIOCall> m_CFCIOCallFBNames;
        bool m_bHasError = false;

        public CFCGenStructure(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
        {
            m_Args = args;
            m_Toplevel = toplevel;
            // Reset before any CFCGenObj is built, because their constructors may already call
            // LogError and that flag must survive.
            m_bHasError = false;

            m_CFCObjs = new Dictionary<Guid, CFCGenObj>();
            m_CFCIOCallFBNames = new Dictionary<string, CFCGenIOCall>();

            // The list grows while it is walked: each visited instance appends its submodules. The
            // loop therefore covers the whole tree breadth-first and ends once no new submodules
            // are added.
            List<IModuleInstance> allInstances = new List<IModuleInstance>(m_Toplevel);
            for (int i = 0; i != allInstances.Count ; ++i) {
                IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, allInstances[i].InstanceGuid);
                ICFCGeneratorDecl cfcGeneratorDecl = CGH.GetCFCGeneratorDecl(mio);
                ICFCGeneratorInstanceData cfcGeneratorInstanceData = CGH.GetCFCGeneratorInstanceData(mio);
                // Only instances with a generator declaration or instance data get a CFCGenObj,
                // but every instance is still descended into.
                if (cfcGeneratorDecl != null || cfcGeneratorInstanceData != null) {
                    m_CFCObjs[mio.InstanceGuid] = new CFCGenObj(this, mio);
                }

                allInstances.AddRange(ACH.GetSubmodules(mio));
            }

            // Each view selects the CFCGenObjs that request one kind of output; one object can
            // appear in several views.
            m_CFCProgramObjs   = Fun.Filter<CFCGenObj>(delegate(CFCGenObj o) { return o.CreatesCFCPrograms; }, m_CFCObjs.Values);
            m_ModuleCallObjs   = Fun.Filter<CFCGenObj>(delegate(CFCGenObj o) { return o.AsksForModuleCall; } , m_CFCObjs.Values);
            m_IOCallObjs       = Fun.Filter<CFCGenObj>(delegate(CFCGenObj o) { return o.AsksForIOCalls; }    , m_CFCObjs.Values);
            m_FolderObjs       = Fun.Filter<CFCGenObj>(delegate(CFCGenObj o) { return o.CreatesFolders; }    , m_CFCObjs.Values);
        }

        public IEnumerable<CFCGenObj> CFCProgramObjs
        {
            get
            {
                return m_CFCProgramObjs;
            }
        }
        public IEnumerable<CFCGenObj> ModuleCallObjs
        {
            get
            {
                return m_ModuleCallObjs;
            }
        }
        public IEnumerable<CFCGenObj> IOCallObjs
        {
            get
            {
                return m_IOCallObjs;
            }
        }
        public IEnumerable<CFCGenObj> FolderObjs
        {
            get
            {
                return m_FolderObjs;
            }
        }

        public void LogError(Guid gdInst, String stMsg)
        {
            // Logs against the given instance and marks the run as failed; processing goes on, so
            // several errors can accumulate.
            m_Args.Logger.Log(ELogSeverity.Error, new LPos(m_Args.ProjectHandle, gdInst, 0, -1), stMsg);
            m_bHasError = true;
        }

        public int ProjectHandle
        {
            get
            {
                return m_Args.ProjectHandle;
            }
        }

        /// <summary>
        /// Returns null for instances without generator data, which the upward walks in
        /// CFCGenProgram rely on to skip them.
        /// </summary>
        public CFCGenObj GetCFCGenObjForModuleInstance(Guid gdModuleInstance)
        {
            CFCGenObj cfcGenObj = null;
            m_CFCObjs.TryGetValue(gdModuleInstance, out cfcGenObj);
            return cfcGenObj;
        }

        public bool HasError
        {
            get
            {
                return m_bHasError;
            }
        }

        /// <summary>
        /// Overwrites any IO call registered earlier under the same name.
        /// </summary>
        public void SetIOCallFBName(String stFBName, CFCGenIOCall ioCall)
        {
            m_CFCIOCallFBNames[stFBName] = ioCall;
        }

        /// <summary>
        /// Returns false and a null ioCall when the name was never registered.
        /// </summary>
        public bool IOCallFBNameExists(String stFBName, out CFCGenIOCall ioCall)
        {
            return m_CFCIOCallFBNames.TryGetValue(stFBName, out ioCall);
        }

    }

    /// <summary>
    /// Collects everything one module instance asks the generator for. The program, module call, IO
    /// call and folder objects it creates keep a back reference to it.
    /// </summary>
    public class CFCGenObj
    {
        private CFCGenStructure m_CFCGenStruct;
        private Guid m_gdModuleInstance;

        private IDictionary<string, CFCGenProgram> m_Programs;
        private CFCGenModuleCall m_ModuleCall;
        private IDictionary<string, CFCGenIOCall> m_IOCalls;
        private IDictionary<string, CFCGenFolder> m_Folders;


        public CFCGenObj(CFCGenStructure cfcGenStruct, IModuleInstanceObject mio)
        {
            // Set first, because the CFCGenProgram constructors below read ModuleInstanceObject,
            // which resolves through this structure's project handle.
            m_CFCGenStruct   = cfcGenStruct;
            m_gdModuleInstance = mio.InstanceGuid;

            // analyse our structure (read the CFCGeneratorDecl and the CFCGeneratorInstanceData)
            ICFCGeneratorDecl cfcGeneratorDecl = CGH.GetCFCGeneratorDecl(mio);
            ICFCGeneratorInstanceData cfcGeneratorInstanceData = CGH.GetCFCGeneratorInstanceData(mio);

            // CFC programs
            m_Programs = new Dictionary<string, CFCGenProgram>();
            // Declarations are read before instance data. An instance-data ID equal to a declared
            // one ignoring case replaces that entry; for example, declared "Main" and instance
            // "MAIN" leave one program whose ID is "MAIN".
            if (cfcGeneratorDecl != null) {
                foreach (ICFCProgramDecl o in cfcGeneratorDecl.CFCProgramDecls) {
                    m_Programs[o.CFCProgramID.ToUpperInvariant()] = new CFCGenProgram(this, o.CFCProgramID);
                }
            }
            if (cfcGeneratorInstanceData != null) {
                foreach (string stId in cfcGeneratorInstanceData.AllCFCProgramIDs) {
                    m_Programs[stId.ToUpperInvariant()] = new CFCGenProgram(this, stId);
                }
            }

            // Module-CFC
            if (cfcGeneratorDecl != null && cfcGeneratorDecl.ModuleCallDecl != null ||
                cfcGeneratorInstanceData != null && cfcGeneratorInstanceData.ModuleCallInstanceData != null) {
                // At most one module call exists, created when either source declares one.
                m_ModuleCall = new CFCGenModuleCall(this);
            }

            // IO-CFCs
            m_IOCalls = new Dictionary<string, CFCGenIOCall>();
            if (cfcGeneratorDecl != null) {
                foreach (IIOCallDecl o in cfcGeneratorDecl.IOCallDecls) {
                    if (IsIOChannelEmpty(mio, o.IOID)) {    // Don't create an IO-CFC if the IO channel is mapped
                        m_IOCalls[o.IOID.ToUpperInvariant()] = new CFCGenIOCall(this, o.IOID);
                    }
                }
            }
            if (cfcGeneratorInstanceData != null) {
                foreach (string stId in cfcGeneratorInstanceData.AllIOCallIDs) {
                    if (IsIOChannelEmpty(mio, stId)) {    // Don't create an IO-CFC if the IO channel is mapped 
                        m_IOCalls[stId.ToUpperInvariant()] = new CFCGenIOCall(this, stId);
                    }
                }
            }

            // Folders
            m_Folders = new Dictionary<string, CFCGenFolder>();
            // Folders come only from the declaration; instance data adds none.
            if (cfcGeneratorDecl != null) {
                foreach (IFolderDecl o in cfcGeneratorDecl.FolderDecls) {
                    m_Folders[o.FolderID.ToUpperInvariant()] = new CFCGenFolder(this, o.FolderID);
                }
            }
        }

        /// <summary>
        /// True unless some IO mapping whose DeclId matches ioID per GH.StrEqI has a connection
        /// that is neither void nor missing. An ID with no mapping at all counts as empty.
        /// </summary>
        private bool IsIOChannelEmpty(IModuleInstanceObject mio, String ioID)
        {
            return ! Fun.Exists<IIoMapping>(mio.IoMapping, delegate(IIoMapping mapping) {
                return GH.StrEqI(mapping.DeclId, ioID) && (! (mapping.Connection is IIoVoidConnection)
                    && !(mapping.Connection is IIoMissingConnection));
            });
        }

        public Guid ModuleInstanceGuid
        {
            get
            {
                return m_gdModuleInstance;
            }
        }
        public IModuleInstanceObject ModuleInstanceObject
        {
            get
            {
                // Resolved anew on every access; nothing is cached.
                return GH.Resolve<IModuleInstanceObject>(CFCGenStructure.ProjectHandle, m_gdModuleInstance);
            }
        }

        /// <summary>
        /// These four flags decide which of the structure's filtered views include this object.
        /// </summary>
        public Boolean CreatesCFCPrograms
        {
            get
            {
                return m_Programs.Count > 0;
            }
        }
        public Boolean CreatesFolders
        {
            get
            {
                return m_Folders.Count > 0;
            }
        }
        public Boolean AsksForModuleCall
        {
            get
            {
                return m_ModuleCall != null;
            }
        }
        public Boolean AsksForIOCalls
        {
            get
            {
                return m_IOCalls.Count > 0;
            }
        }

        /// <summary>
        /// Upper-cases the ID to match how the tables were filled; an unknown ID gives null.
        /// </summary>
        public CFCGenProgram GetCFCProgram(string programID)
        {
            CFCGenProgram program;
            if (m_Programs.TryGetValue(programID.ToUpperInvariant(), out program)) {
                return program;
            }
            return null;
        }

        public CFCGenFolder GetFolder(string folderID)
        {
            CFCGenFolder folder;
            if (m_Folders.TryGetValue(folderID.ToUpperInvariant(), out folder)) {
                return folder;
            }
            return null;
        }

        public IEnumerable<CFCGenProgram> AllCFCPrograms
        {
            get
            {
                return m_Programs.Values;
            }
        }
        public CFCGenModuleCall ModuleCall
        {
            get
            {
                return m_ModuleCall;
            }
        }
        public CFCGenIOCall GetIOCall(string ioID)
        {
            CFCGenIOCall ioCall;
            if (m_IOCalls.TryGetValue(ioID.ToUpperInvariant(), out ioCall)) {
                return ioCall;
            }
            return null;
        }

        public IEnumerable<CFCGenIOCall> AllIOCalls
        {
            get
            {
                return m_IOCalls.Values;
            }
        }
        public IEnumerable<CFCGenFolder> AllFolders
        {
            get
            {
                return m_Folders.Values;
            }
        }

        public CFCGenStructure CFCGenStructure
        {
            get
            {
                return m_CFCGenStruct;
            }
        }

    }

    /// <summary>
    /// One CFC program requested by a module instance, holding its call task settings, parent
    /// folder ID and the Guid of the CFC object generated for it.
    /// </summary>
    public class CFCGenProgram
    {
        private String m_ProgramID;

        private String m_StandardCallTask;
        private String m_CustomCallTask;
        private String m_ParentFolderID;

        private Guid m_gdCFC;  // Associated CFC object

        private CFCGenObj m_ParentCFCObj;

        public CFCGenProgram(CFCGenObj parentCFCObj, string cfcProgramID)
        {
            IModuleInstanceObject mio = parentCFCObj.ModuleInstanceObject;
            m_ParentCFCObj = parentCFCObj;
            m_ProgramID = cfcProgramID;

            // Stays Guid.Empty until SetCFCObject records the created CFC object.
            m_gdCFC = Guid.Empty;

            // On failure the error is logged but the program is still kept, with whatever task and
            // folder values came back.
            if (! CGH.GetCFCProgramData(mio, cfcProgramID, out m_StandardCallTask, out m_CustomCallTask, out m_ParentFolderID)) {
                m_ParentCFCObj.CFCGenStructure.LogError(m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoProperDecl);
            }
        }

        public string CFCProgramID
        {
            get
            {
                return m_ProgramID;
            }
        }

        public string StandardCallTask
        {
            get
            {
                return m_StandardCallTask;
            }
        }
        public string CustomCallTask
        {
            get
            {
                return m_CustomCallTask;
            }
        }
        public string ParentFolderID
        {
            get
            {
                return m_ParentFolderID;
            }
        }

        public Guid CFCPOUGuid
        {
            get
            {
                return m_gdCFC;
            }
        }

        public CFCGenObj ParentCFCObj
        {
            get
            {
                return m_ParentCFCObj;
            }
        }

        public void SetCFCObject(Guid gdCFC)
        {
            m_gdCFC = gdCFC;
        }
        /// <summary>
        /// Starts at the owning instance itself and then moves to each parent in turn. Returns null
        /// if neither call task is set or if no ancestor yields a non-empty task name.
        /// </summary>
        public IModuleInstanceObject FindParentTaskInstance()
        {
            // Walk up our module instance structure until we find an instance with a proper TaskCallDecl or CustomTaskCallDecl.
            for (IModuleInstance inst = m_ParentCFCObj.ModuleInstanceObject; inst != null; inst = inst.Parent) {
                IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(m_ParentCFCObj.CFCGenStructure.ProjectHandle, inst.InstanceGuid);
                // The standard call task takes precedence; the custom task is tried only when
                // StandardCallTask is null.
                if (StandardCallTask != null) {
                    if (! String.IsNullOrEmpty(ACH.GetStandardTaskName(mio, StandardCallTask))) {
                        return mio;
                    }
                }
                else if (this.CustomCallTask != null) {
                    IModuleCustomTaskInfo mcti = null;
                    if (!String.IsNullOrEmpty(ACH.GetCustomTaskName(mio, CustomCallTask, out mcti))) {
                        return mio;
                    }
                }
            }
            return null;
        }

        public Guid GetParentApplication()
        {
            // The application comes from the instance that defines the task, not from the
            // program's own instance.
            IModuleInstanceObject inst = FindParentTaskInstance();
            if (inst != null) {
                return ACH.MH.GetToplevelHome(inst);
            }
            m_ParentCFCObj.CFCGenStructure.LogError(m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoParentApp);
            return Guid.Empty;
        }

        /// <summary>
        /// Searches the parent application's task configuration objects for a task named like the
        /// standard task, or one that matches the custom task info; the first match is returned.
        /// </summary>
        public ITaskObject GetParentTask()
        {
            IModuleInstanceObject inst = FindParentTaskInstance();
            if (inst != null) {
                string stStandardTaskName = null;
                IModuleCustomTaskInfo ctInfo = null;
                if (m_StandardCallTask != null) {
                    stStandardTaskName = ACH.GetStandardTaskName(inst, m_StandardCallTask);
                }
                else {
                    // Only ctInfo is needed here; the returned name is discarded.
                    ACH.GetCustomTaskName(inst, m_CustomCallTask, out ctInfo);
                }

                // A failure here also logs GenError_NoParentApp, so a missing application produces
                // two errors.
                Guid gdApp = GetParentApplication();
                if (gdApp != Guid.Empty) {
                    // Look through all TaskConfig objects for a matching task
                    foreach (Guid gdSub in GH.OM.GetMetaObjectStub(m_ParentCFCObj.CFCGenStructure.ProjectHandle, gdApp).SubObjectGuids) {
                        IMetaObjectStub mos = GH.OM.GetMetaObjectStub(m_ParentCFCObj.CFCGenStructure.ProjectHandle, gdSub);
                        // Only sub-objects whose type implements ITaskConfigObject are searched.
                        if(typeof(ITaskConfigObject).IsAssignableFrom(mos.ObjectType)) {
                            ITaskConfigObject tco = GH.Resolve<ITaskConfigObject>(m_ParentCFCObj.CFCGenStructure.ProjectHandle, mos.ObjectGuid);
                            foreach (ITaskObject o in tco.Tasks) {
                                if (stStandardTaskName != null && GH.StrEqI(o.Name, stStandardTaskName)) {
                                    return o;
                                }
                                else if (ctInfo != null && ACH.TaskMatches(ctInfo, o)) {
                                    return o;
                                }
                            }
                        }
                    }
                }
            }
            // Reached on every miss: no task instance, no application, or no matching task.
            m_ParentCFCObj.CFCGenStructure.LogError(m_ParentCFCObj.ModuleInstanceGuid, Strings.GenError_NoParentTask);
            return null;
        }

        public String GetCFCProgramName()
        {
            // Build CFC name
            IModuleInstanceObject inst = m_ParentCFCObj.ModuleInstanceObject;
            // Example: an instance path "Line/Motor1" and program ID "Start" give
            // "Line_Motor1_Start".
            return ((IModuleHelpers2)ACH.MH).GetInstancePath(inst).Replace("/", "_") + "_" + CFCProgramID;
        }

        /// <summary>
        /// Returns the nearest folder, starting with the program's own instance, whose owning
        /// CFCGenObj has a folder with this program's ParentFolderID. Returns null when
        /// ParentFolderID is null or when no such folder is found.
        /// </summary>
        public CFCGenFolder FindParentFolder()
        {
            // Find our parent folder by walking up the module instance tree
            for (IModuleInstance inst = m_ParentCFCObj.ModuleInstanceObject; inst != null; inst = inst.Parent) {
                CFCGenObj cfcGenObj = m_ParentCFCObj.CFCGenStructure.GetCFCGenObjForModuleInstance(inst.InstanceGuid);
                if (cfcGenObj != null && cfcGenObj.CreatesFolders) {
                    CFCGenFolder folder = this.ParentFolderID != null ? cfcGenObj.GetFolder(this.ParentFolderID) : null;
                    if (folder != null) {
                        return folder;
                    }
                }
            }
            return null;
        }

    }
}

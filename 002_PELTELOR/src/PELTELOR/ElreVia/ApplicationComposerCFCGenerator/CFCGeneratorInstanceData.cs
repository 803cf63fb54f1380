/*
 * Exposes a module's CFC generator instance data, which is kept in one writable module data
 * dictionary. Three groups are stored there: per-program call tasks under
 * "CFCProgramInstanceDatas", one module-call entry under "ModuleCallInstanceData", and per-IO call
 * settings under "IOCallInstanceDatas". Entries in the two keyed groups use upper-cased ids.
 * Getters wrap the nested dictionaries in small view objects that read and write them in place.
 * Setters create the containers on first use. Each writer first passes the modify flag to
 * GH.AssertIsToModify. The factory builds the root dictionary and wraps it, and the diff object
 * never reports a change.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    public class CFCGeneratorInstanceData : ICFCGeneratorInstanceData
    {
        private IModuleDataElemFactory m_Def;
        private IModuleDataDictW m_Dict;
        /// <summary>
        /// Handed unchanged to every view object this class creates, so those views check the same
        /// flag before writing.
        /// </summary>
        private bool m_bIsToModify;

        public CFCGeneratorInstanceData(IModuleDataElemFactory def, IModuleDataDictW dict, bool bIsToModify)
        {
            m_Def = def;
            m_Dict = dict;
            m_bIsToModify = bIsToModify;
        }

        /// <summary>
        /// Keys come back as stored, which means upper-cased rather than in the caller's original
        /// spelling. When no program has been set yet, the result is an empty list.
        /// </summary>
        public IEnumerable<string> AllCFCProgramIDs
        {
            get
            {
                IModuleDataDictW dict = m_Dict.Get("CFCProgramInstanceDatas") as IModuleDataDictW;
                if (dict != null)
                    return Fun.Map(kvp => kvp.Key, dict.Elems);
                else
                    return new List<string>();
            }
        }

        /// <summary>
        /// The lookup upper-cases the id, so "Main" and "MAIN" find the same entry. The returned
        /// view keeps the caller's spelling as its CFCProgramID. The result is null when the
        /// container or the entry is missing, and a null id throws inside ToUpperInvariant.
        /// </summary>
        public ICFCProgramInstanceData GetProgramInstanceData(string cfcProgramID)
        {
            IModuleDataDictW progs = m_Dict.Get("CFCProgramInstanceDatas") as IModuleDataDictW;
            if (progs != null)
            {
                IModuleDataDictW prog = progs.Get(cfcProgramID.ToUpperInvariant()) as IModuleDataDictW;
                if (prog != null)
                    return new CFCProgramInstanceDataC(cfcProgramID, m_Def, prog, m_bIsToModify);
            }
            return null;
        }

        /// <summary>
        /// Always builds a fresh dictionary that replaces any existing entry, so earlier fields are
        /// not carried over. If both tasks are null, an empty entry is stored.
        /// </summary>
        public void SetProgramInstanceData(string cfcProgramID, string standardCallTask, string customCallTask)
        {
            GH.AssertIsToModify(m_bIsToModify);
            IModuleDataDictW progs = m_Dict.Get("CFCProgramInstanceDatas") as IModuleDataDictW;
            if (progs == null)
            {
                progs = m_Def.CreateDict();
                m_Dict.Set("CFCProgramInstanceDatas", progs);
            }
            IModuleDataDictW prog = m_Def.CreateDict();
            CFCProgramInstanceDataC.SetData(m_Def, prog, standardCallTask, customCallTask);
            progs.Set(cfcProgramID.ToUpperInvariant(), prog);
        }

        /// <summary>
        /// Does nothing when no program container exists yet.
        /// </summary>
        public void RemoveProgramInstanceData(string cfcProgramID)
        {
            GH.AssertIsToModify(m_bIsToModify);
            IModuleDataDictW progs = m_Dict.Get("CFCProgramInstanceDatas") as IModuleDataDictW;
            if (progs == null)
                return;
            progs.Remove(cfcProgramID.ToUpperInvariant());            
        }

        /// <summary>
        /// Returns null until SetModuleCallInstanceData has created the entry. Unlike programs and
        /// IO calls, this group has one entry and is not keyed by id.
        /// </summary>
        public IModuleCallInstanceData ModuleCallInstanceData
        {
            get
            {
                IModuleDataDictW mc = m_Dict.Get("ModuleCallInstanceData") as IModuleDataDictW;
                if (mc != null)
                    return new ModuleCallInstanceDataC(m_Def, mc, m_bIsToModify);
                return null;
            }
        }

        /// <summary>
        /// The existing dictionary is reused and updated in place. Passing null only removes the
        /// preferred program, so the now-empty entry stays and the getter still returns a non-null
        /// view.
        /// </summary>
        public void SetModuleCallInstanceData(string preferredCFCProgram)
        {
            GH.AssertIsToModify(m_bIsToModify);
            IModuleDataDictW mc = m_Dict.Get("ModuleCallInstanceData") as IModuleDataDictW;
            if (mc == null)
            {
                mc = m_Def.CreateDict();
                m_Dict.Set("ModuleCallInstanceData", mc);
            }
            ModuleCallInstanceDataC.SetData(m_Def, mc, preferredCFCProgram);
        }

        /// <summary>
        /// Drops the whole entry, so ModuleCallInstanceData returns null afterwards.
        /// </summary>
        public void RemoveModuleCallInstanceData()
        {
            GH.AssertIsToModify(m_bIsToModify);
            m_Dict.Remove("ModuleCallInstanceData");
        }

        /// <summary>
        /// Same rules as AllCFCProgramIDs: the ids come back upper-cased, and the result is an
        /// empty list when the container is absent.
        /// </summary>
        public IEnumerable<string> AllIOCallIDs
        {
            get
            {
                IModuleDataDictW dict = m_Dict.Get("IOCallInstanceDatas") as IModuleDataDictW;
                if (dict != null)
                    return Fun.Map(kvp => kvp.Key, dict.Elems);
                else
                    return new List<string>();
            }
        }

        /// <summary>
        /// The id is upper-cased for the lookup, while the view keeps the caller's spelling. The
        /// result is null when the container or the entry is missing.
        /// </summary>
        public IIOCallInstanceData GetIOCallInstanceData(string ioID)
        {
            IModuleDataDictW progs = m_Dict.Get("IOCallInstanceDatas") as IModuleDataDictW;
            if (progs != null)
            {
                IModuleDataDictW prog = progs.Get(ioID.ToUpperInvariant()) as IModuleDataDictW;
                if (prog != null)
                    return new IOCallInstanceDataC(ioID, m_Def, prog, m_bIsToModify);
            }
            return null;
        }

        /// <summary>
        /// A fresh dictionary replaces any previous entry, so null arguments simply leave those
        /// fields out.
        /// </summary>
        public void SetIOCallInstanceData(string ioID, string fbType, string preferredCFCProgram, string fbInstanceBaseName)
        {
            GH.AssertIsToModify(m_bIsToModify);
            IModuleDataDictW progs = m_Dict.Get("IOCallInstanceDatas") as IModuleDataDictW;
            if (progs == null)
            {
                progs = m_Def.CreateDict();
                m_Dict.Set("IOCallInstanceDatas", progs);
            }
            IModuleDataDictW prog = m_Def.CreateDict();
            IOCallInstanceDataC.SetData(m_Def, prog, fbType, preferredCFCProgram, fbInstanceBaseName);
            progs.Set(ioID.ToUpperInvariant(), prog);
        }

        /// <summary>
        /// Does nothing when no IO container exists yet.
        /// </summary>
        public void RemoveIOCallInstanceData(string ioID)
        {
            GH.AssertIsToModify(m_bIsToModify);
            IModuleDataDictW dict = m_Dict.Get("IOCallInstanceDatas") as IModuleDataDictW;
            if (dict == null)
                return;
            dict.Remove(ioID.ToUpperInvariant());            
        }

        #region IInstanceData Members

        public string Id
        {
            get { return CFCGeneratorDeclCreator.EXTENSION_DECL_ID; }
        }

        /// <summary>
        /// Ignores both arguments and always returns a diff whose NeedsChange is false.
        /// </summary>
        public IInstanceDataDiff Diff(ICompileInfo ci, IModule md)
        {
            return new CFCGeneratorInstanceDataDiff();
        }
        #endregion
    }

    /// <summary>
    /// View over one program's nested dictionary. Writes go straight into that dictionary, so they
    /// are visible through the owning CFCGeneratorInstanceData without any further call.
    /// </summary>
    public class CFCProgramInstanceDataC : ICFCProgramInstanceData
    {
        private string m_CFCProgramID;
        private IModuleDataElemFactory m_Def;
        private IModuleDataDictW m_ProgDict;
        private bool m_bIsToModify;

        public CFCProgramInstanceDataC(string cfcProgramID, IModuleDataElemFactory def, IModuleDataDictW progDict, bool bIsToModify)
        {
            m_CFCProgramID = cfcProgramID;
            m_Def = def;
            m_ProgDict = progDict;
            m_bIsToModify = bIsToModify;
        }
        public string CFCProgramID
        {
            get { return m_CFCProgramID; }
        }
        public string StandardCallTask
        {
            get
            {
                // A missing item yields null, and the cast expects the stored value to be a
                // string.
                IModuleDataItem item = m_ProgDict.Get("StandardCallTask") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                // A null value is ignored. A non-null value stores the standard task and removes
                // any custom task, because SetData keeps at most one of the two.
                if (value != null)
                    SetData(m_Def, m_ProgDict, value, null);
                // dont support removing
            }
        }
        public string CustomCallTask
        {
            get
            {
                IModuleDataItem item = m_ProgDict.Get("CustomCallTask") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                // Passes null as the standard task, so a non-null value replaces any standard
                // task. A null value leaves the dictionary untouched, because SetData skips both
                // branches.
                SetData(m_Def, m_ProgDict, null, value);                
            }
        }

        /// <summary>
        /// At most one task is written, and the standard task wins. For example, ("T1","T2") stores
        /// StandardCallTask=T1 and removes CustomCallTask. (null,"T2") stores CustomCallTask=T2 and
        /// removes StandardCallTask. (null,null) changes nothing.
        /// </summary>
        public static void SetData(IModuleDataElemFactory def, IModuleDataDictW dict, string standardCallTask, string customCallTask)
        {
            if (standardCallTask != null)
            {
                dict.Set("StandardCallTask", def.CreateItem(standardCallTask));
                dict.Remove("CustomCallTask");
            }
            else if (customCallTask != null)
            {
                dict.Set("CustomCallTask", def.CreateItem(customCallTask));
                dict.Remove("StandardCallTask");
            }
        }
    }

    /// <summary>
    /// View over the single module-call dictionary, read and written in place.
    /// </summary>
    public class ModuleCallInstanceDataC : IModuleCallInstanceData
    {
        private IModuleDataElemFactory m_Def;
        private IModuleDataDictW m_ModuleCallDict;
        private bool m_bIsToModify;

        public ModuleCallInstanceDataC(IModuleDataElemFactory def, IModuleDataDictW moduleCallDict, bool bIsToModify)
        {
            m_Def = def;
            m_ModuleCallDict = moduleCallDict;
            m_bIsToModify = bIsToModify;
        }

        public string PreferredCFCProgram
        {
            get
            {
                IModuleDataItem item = m_ModuleCallDict.Get("PreferredCFCProgram") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                SetData(m_Def, m_ModuleCallDict, value);
            }
        }

        /// <summary>
        /// A null program removes the key rather than storing a null item.
        /// </summary>
        public static void SetData(IModuleDataElemFactory def, IModuleDataDictW dict, string preferredCFCProgram)
        {
            if (preferredCFCProgram != null)
                dict.Set("PreferredCFCProgram", def.CreateItem(preferredCFCProgram));
            else
                dict.Remove("PreferredCFCProgram");
        }
    }

    /// <summary>
    /// View over one IO call's nested dictionary, read and written in place.
    /// </summary>
    public class IOCallInstanceDataC : IIOCallInstanceData
    {
        private string m_IOID;
        private IModuleDataElemFactory m_Def;
        private IModuleDataDictW m_IOCallDict;
        private bool m_bIsToModify;

        public IOCallInstanceDataC(string ioID, IModuleDataElemFactory def, IModuleDataDictW ioCallDict, bool bIsToModify)
        {
            m_IOID = ioID;
            m_Def = def;
            m_IOCallDict = ioCallDict;
            m_bIsToModify = bIsToModify;
        }
        public string IOID
        {
            get { return m_IOID; }
        }
        public string FBType
        {
            get
            {
                IModuleDataItem item = m_IOCallDict.Get("FBType") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                // Each setter re-reads the other two properties and passes them back through
                // SetData, so those are rewritten with their current values. Setting FBType to
                // null leaves the old type in place.
                SetData(m_Def, m_IOCallDict, value, PreferredCFCProgram, FBInstanceBaseName);                
            }
        }
        public string PreferredCFCProgram
        {
            get
            {
                IModuleDataItem item = m_IOCallDict.Get("PreferredCFCProgram") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                SetData(m_Def, m_IOCallDict, FBType, value, FBInstanceBaseName);                
            }
        }
        public string FBInstanceBaseName
        {
            get
            {
                IModuleDataItem item = m_IOCallDict.Get("FBInstanceBaseName") as IModuleDataItem;
                if (item == null)
                    return null;

                return (string)item.Value;
            }
            set
            {
                GH.AssertIsToModify(m_bIsToModify);
                SetData(m_Def, m_IOCallDict, FBType, PreferredCFCProgram, value);                
            }
        }
        /// <summary>
        /// fbType is only ever written, never removed, while a null for either of the other two
        /// removes that key. For example, (null,"P1",null) keeps the old FBType, sets
        /// PreferredCFCProgram=P1 and removes FBInstanceBaseName.
        /// </summary>
        public static void SetData(IModuleDataElemFactory def, IModuleDataDictW dict, string fbType, string preferredCFCProgram, string fbInstBaseName)
        {
            if (fbType != null)
               dict.Set("FBType", def.CreateItem(fbType));
            if (preferredCFCProgram != null)
                dict.Set("PreferredCFCProgram", def.CreateItem(preferredCFCProgram));
            else
                dict.Remove("PreferredCFCProgram");
            if (fbInstBaseName != null)
                dict.Set("FBInstanceBaseName", def.CreateItem(fbInstBaseName));
            else
                dict.Remove("FBInstanceBaseName");
        }

    }

    /// <summary>
    /// Registers the instance data under INSTANCE_DATA_ID. CreateElem supplies the empty root
    /// dictionary that Create later wraps.
    /// </summary>
    public class CFCGeneratorInstanceDataFactory : IModuleInstanceDataFactory2
    {
        public static readonly string INSTANCE_DATA_ID = CFCGeneratorExtension.PREFIX + "CFCGeneratorInstanceData";

        #region IModuleStoreInfo Members

        public string DataId
        {
            get { return INSTANCE_DATA_ID; }
        }
        #endregion  

        #region IModuleInstanceDataFactory Members

        public IInstanceData Create(IModuleDataElemFactory def, IModuleDataElem e, bool bIsToModify)
        {
            // The element must be an IModuleDataDictW, otherwise the cast throws. CreateElem
            // produces such a dictionary.
            return new CFCGeneratorInstanceData(def, (IModuleDataDictW)e, bIsToModify);
        }

        public IModuleDataElem CreateElem(IModuleDataElemFactory def)
        {
            return def.CreateDict();
        }
        #endregion

        #region IModuleInstanceDataFactory2 Members

        public IDictionary<Guid, SearchableTextBlock[]> GetSearchableTextBlocks(IInstanceData data, IModuleInstanceObject mio)
        {
            // Contributes no searchable text: the dictionary returned is always new and empty.
            return new Dictionary<Guid, SearchableTextBlock[]>();
        }
        #endregion
    }

    /// <summary>
    /// A diff that never changes anything: Apply returns null, the warning is empty, and
    /// NeedsChange is false.
    /// </summary>
    public class CFCGeneratorInstanceDataDiff : IInstanceDataDiff
    {
        public IUndoableAction Apply(IModuleInstance mi)
        {
            return null;
        }

        public string GetDataLossWarning()
        {
            return "";
        }

        public bool NeedsChange
        {
            get { return false; }
        }
    }
}

/*
 * Wraps module declarations in script-facing objects with snake_case members: slots, instance
 * references, variable arrays, metadata, toplevel info, and standard and custom tasks. Each plain
 * wrapper holds one declaration object and reads through to it, and takes its equality and hash
 * code from that object. Each ...Instance subclass also keeps a module instance object plus that
 * object's GUID and project handle. Its ModuleInstanceObject property reads the instance again
 * when the cached one has lost its MetaObject. Its methods read or change that instance's data,
 * and they fall back to the declaration-only base behavior when no instance is held. Each write
 * opens the instance through SDH.GetObjToWrite and changes it inside a CommitWrapper using block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Utilities;
using System.Security.Permissions;
using PELTELOR.ElreVia.CoreLibrary;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    #region IScriptModuleSlotInstance
    /// <summary>
    /// Slot wrapper bound to one module instance, so it can list the modules actually connected to
    /// this slot on that instance. If it is built with a null parent, or with a parent that has no
    /// MetaObject, no instance is kept and both connected lists come back empty.
    /// </summary>
    public class ScriptModuleSlotInstance : ScriptModuleSlot, IScriptModuleSlotInstance
    {
        #region class data
        /// <summary>
        /// Cached instance. ModuleInstanceObject may replace it with a fresh read, and it stays
        /// null when the constructor kept no instance.
        /// </summary>
        protected IModuleInstanceObject m_mio;
        /// <summary>
        /// This GUID and the project handle below are the key for reading the instance again.
        /// Guid.Empty and -1 remain only when no instance was captured.
        /// </summary>
        protected Guid m_gdMio = Guid.Empty;
        protected int m_nProjMio = -1;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleSlotInstance(IModuleSlotDecl decl, IModuleInstanceObject parentMio) : base(decl)
        {
            // Both the parent and its MetaObject must be present, because the GUID and project
            // handle are taken from MetaObject.
            if (parentMio != null && parentMio.MetaObject != null)
            {
                m_mio = parentMio;
                m_gdMio = parentMio.MetaObject.ObjectGuid;
                m_nProjMio = parentMio.MetaObject.ProjectHandle;
            }
        }
        #endregion
        #region  private methods
        public IModuleInstanceObject ModuleInstanceObject
        {
            get
            {
                // A cached instance whose MetaObject has become null is read again by the GUID and
                // project handle captured at construction. A null cache stays null, so a wrapper
                // built without an instance never attempts a read.
                if (m_mio != null && m_mio.MetaObject == null)
                {
                    m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
                }

                return m_mio;
            }
        }
        /// <summary>
        /// Gathers script objects for this instance's connections on this slot whose ownership
        /// equals the argument. Example: with two submodule connections and one reference
        /// connection, Submodule yields two objects and Reference yields one. With no instance or
        /// no matching slot, the list is empty.
        /// </summary>
        private IList<IExtendedObject<IScriptObject>> GetConnectedModules(ESlotOwnership ownership)
        {
            List<IExtendedObject<IScriptObject>> list = SDH.CreatePythonListOfTpye<IExtendedObject<IScriptObject>>(null) as List<IExtendedObject<IScriptObject>>;
            IModuleInstanceObject mio = ModuleInstanceObject;
            if (mio != null)
            {
                // Slot instances are matched to this declaration by id, ignoring case, so a
                // declaration id "Slot1" finds a slot instance whose SlotId is "SLOT1".
                ISlotInstance slotInst = Fun.Find<ISlotInstance> ((ISlotInstance si) => {return String.Compare(si.SlotId, id, StringComparison.InvariantCultureIgnoreCase) == 0;}, mio.Slots);
                if (slotInst != null)
                {
                    foreach (IModuleConnection con in slotInst.Modules)
                    {
                        if (con.Ownership == ownership)
                        {
                            // A submodule connection is identified by its target's InstanceGuid. A
                            // reference connection is identified by the GUID of the connection's
                            // own MetaObject, which needs the connection to also be an
                            // IModuleReferenceObject.
                            if (ownership == ESlotOwnership.Submodule)
                                list.Add(SDH.CreateScriptObject(con.Target.InstanceGuid, null));
                            else if (ownership == ESlotOwnership.Reference)
                                list.Add(SDH.CreateScriptObject((con as IModuleReferenceObject).MetaObject.ObjectGuid, null));
                        }
                    }
                }
            }

            // The list is handed out read-only, so scripts cannot add to it or remove from it.
            // Every property read builds a new list.
            return list.AsReadOnly();
        }
        #endregion

        #region properties
        #region property connected_sub_modules
        /// <summary>
        /// Each read walks the instance's slots again, so it reflects the connections present at
        /// that moment.
        /// </summary>
        public IList<IExtendedObject<IScriptObject>> connected_sub_modules
        {
            get { return GetConnectedModules(ESlotOwnership.Submodule);}
        }
        #endregion
        #region property connected_ref_modules
        public IList<IExtendedObject<IScriptObject>> connected_ref_modules
        {
            get { return GetConnectedModules(ESlotOwnership.Reference);}
        }
        #endregion

        #endregion
    }
    #endregion

    /// <summary>
    /// Script view of a slot declaration. Members dereference the declaration without checks, so it
    /// must not be null.
    /// </summary>
    public class ScriptModuleSlot : IScriptModuleSlot, IEquatable<IScriptModuleSlot>
    {
        #region class data
        protected IModuleSlotDecl m_SlotDecl;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleSlot(IModuleSlotDecl decl)
        {
            m_SlotDecl = decl;
        }
       #endregion

        #region properties
        public IModuleSlotDecl ComposerSlotDecl
        {	
            get { return m_SlotDecl; }
        }

        #region property role
        public string role
        {
            get { return m_SlotDecl.Role; }
        }
        #endregion

        #region property id
        public string id
        {
            get { return m_SlotDecl.Id; }
        }
        #endregion

        #region property is_submodule_slot
        /// <summary>
        /// Ownership is offered as two flags. is_reference_slot tests the same Ownership value
        /// against Reference, so at most one of the two is true.
        /// </summary>
        public bool is_submodule_slot
        {
            get { return m_SlotDecl.Ownership == ESlotOwnership.Submodule; }
        }
        #endregion

        #region property is_reference_slot
        public bool is_reference_slot
        {
            get { return m_SlotDecl.Ownership == ESlotOwnership.Reference; }
        }
        #endregion

        #region property is_single
        /// <summary>
        /// is_multi tests the same SlotType value against Multi, so at most one of the two is true.
        /// </summary>
        public bool is_single
        {
            get { return m_SlotDecl.SlotType == ESlotType.Single; }
        }
        #endregion

        #region property is_multi
        public bool is_multi
        {
            get { return m_SlotDecl.SlotType == ESlotType.Multi; }
        }
        #endregion

        #region property max_connections
        public int max_connections
        {
            get { return m_SlotDecl.MaxConnections; }
        }
        #endregion

        #region property min_connections
        public int min_connections
        {
            get { return m_SlotDecl.MinConnections; }
        }
        #endregion

        #region property default_inst_name
        public string default_inst_name
        {
            get
            {
                // Only declarations that implement IModuleSlotDecl2 carry a default instance name.
                // Other declarations give the empty string rather than null.
                IModuleSlotDecl2 decl2 = m_SlotDecl as IModuleSlotDecl2;
                if (decl2 != null)
                    return decl2.DefaultInstName;
                return String.Empty;
            }
        }
        #endregion

        #region property type
        public string type
        {
            get { return m_SlotDecl.Type.Name; }
        }
        #endregion

        #region property var_path
        public string var_path
        {
            get { return m_SlotDecl.VarPath; }
        }
        #endregion

        #region property var_array_size_path
        public string var_array_size_path
        {
            get { return m_SlotDecl.ArraySizeVarPath; }
        }
        #endregion

        #region property inst_prefix
        public string inst_prefix
        {
            get { return m_SlotDecl.InstPrefix; }
        }
        #endregion

        #region property pragmas
        public IList<string> pragmas
        {
            get { return SDH.CreatePythonListOfTpye<string>(m_SlotDecl.Pragmas); }
        }
        #endregion
        #endregion

        #region methods
        #region method Equals
        /// <summary>
        /// Equality depends on the wrapped declarations alone. Instance wrappers over the same
        /// declaration therefore compare equal even when bound to different module instances. Any
        /// other implementation of the interface is compared by reference through object.Equals.
        /// </summary>
        public bool Equals(IScriptModuleSlot other)
        {
            ScriptModuleSlot sMSOther = other as ScriptModuleSlot;
            if (sMSOther != null)
                return m_SlotDecl.Equals(sMSOther.m_SlotDecl);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            // Null and objects that are not IScriptModuleSlot compare unequal without reaching the
            // typed Equals.
            return obj is IScriptModuleSlot && this.Equals((IScriptModuleSlot)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            // The hash comes from the same declaration that Equals compares, so equal wrappers
            // hash alike.
            return m_SlotDecl.GetHashCode();
        }
        #endregion
        #endregion
    }

    #region IScriptModuleInstRefInstance
    /// <summary>
    /// Instance-reference wrapper bound to one module instance. It can read and replace the list of
    /// instance names this reference holds on that instance. If no instance was kept, reads give
    /// the base empty list and writes do nothing.
    /// </summary>
    public class ScriptModuleInstRefInstance : ScriptModuleInstRef, IScriptModuleInstRefInstance
    {
        #region class data
        protected IModuleInstanceObject m_mio;
        protected Guid m_gdMio = Guid.Empty;
        protected int m_nProjMio = -1;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleInstRefInstance(IModuleInstRefDecl decl, IModuleInstanceObject parentMio) : base(decl)
        {
            // Same capture rule as the slot instance: the parent and its MetaObject must exist, or
            // no instance is kept.
            if (parentMio != null && parentMio.MetaObject != null)
            {
                m_mio = parentMio;
                m_gdMio = parentMio.MetaObject.ObjectGuid;
                m_nProjMio = parentMio.MetaObject.ProjectHandle;
            }
        }
        #endregion
        #region  private methods
        public IModuleInstanceObject ModuleInstanceObject
        {
            get
            {
                // A cached instance without a MetaObject is read again by the captured GUID and
                // project handle. A null cache stays null.
                if (m_mio != null && m_mio.MetaObject == null)
                {
                    m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
                }

                return m_mio;
            }
        }
        #endregion

        #region methods
        #region method get_connected_instances
        /// <summary>
        /// Returns the instance names stored on the module instance for this reference declaration.
        /// </summary>
        public IList<string> get_connected_instances()
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            if (mio != null)
            {
                IEnumerable<String> emptyBack = new List<string>() as IEnumerable<String>;
                // Instance references are matched to this declaration by DeclId against the
                // declaration's Id, ignoring case.
                IModuleInstRef ir = Fun.Find<IModuleInstRef>(
                    (IModuleInstRef ir_temp) => {return String.Compare(ir_temp.DeclId, m_InstRefDecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0;}, 
                    mio.InstReferences) ;
                // A missing entry counts as no connections, so the result is an empty list rather
                // than null.
                IEnumerable<String> enumString = ir == null ? emptyBack : ir.Instances;

                return SDH.CreatePythonListOfTpye<string>(enumString);
            }
            // With no instance, the declaration-only answer from the base class is used, which is
            // always empty.
            return base.get_connected_instances();
        }
        #endregion
        #region method set_connected_instances
        /// <summary>
        /// Replaces this reference's instance names on the module instance. Nothing happens when
        /// there is no instance or when it cannot be opened for writing.
        /// </summary>
        public void set_connected_instances(IList<string> listInstances)
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            if (mio != null)
            {
                // A writable object is requested by the current instance's project handle and
                // GUID. Null means no change is made.
                IModuleInstanceObject mioWrite = SDH.GetObjToWrite<IModuleInstanceObject>(mio.MetaObject.ProjectHandle, mio.MetaObject.ObjectGuid);
                if (mioWrite != null)
                {
                    // The change is made inside this using block, so the CommitWrapper is disposed
                    // when the block ends, including on the early return below.
                    using (CommitWrapper cw = new CommitWrapper(mioWrite.MetaObject))
                    {
                        // A null or empty list removes the entry for this id rather than storing a
                        // reference with no names.
                        if (listInstances == null || listInstances.Count == 0)
                        {
                            mioWrite.RemoveReferencedInstances(this.id);
                            return;
                        }

                        // Any other list becomes the whole entry, keyed by this declaration's id.
                        // Names that are not in listInstances therefore no longer appear.
                        mioWrite.SetReferencedInstances(new ModuleInstRef(this.id, listInstances));
                    }
                }
            }
        }
        #endregion
        #endregion
    }
        #endregion

    /// <summary>
    /// Script view of an instance-reference declaration, reading each value straight from the
    /// declaration. The declaration must not be null.
    /// </summary>
    public class ScriptModuleInstRef : IScriptModuleInstRef, IEquatable<IScriptModuleInstRef>
    {
        #region class data
        protected IModuleInstRefDecl m_InstRefDecl;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleInstRef(IModuleInstRefDecl decl)
        {
            m_InstRefDecl = decl;
        }
       #endregion

        #region properties
        #region property description
        public string description
        {
            get { return m_InstRefDecl.Description; }
        }
        #endregion

        #region property id
        public string id
        {
            get { return m_InstRefDecl.Id; }
        }
        #endregion

        #region property is_single
        /// <summary>
        /// is_multi tests the same InstRefType value against Multi, so at most one of the two is
        /// true.
        /// </summary>
        public bool is_single
        {
            get { return m_InstRefDecl.InstRefType == EInstRefType.Single; }
        }
        #endregion

        #region property is_multi
        public bool is_multi
        {
            get { return m_InstRefDecl.InstRefType == EInstRefType.Multi; }
        }
        #endregion

        #region property max_connections
        public int max_connections
        {
            get { return m_InstRefDecl.MaxConnections; }
        }
        #endregion

        #region property min_connections
        public int min_connections
        {
            get { return m_InstRefDecl.MinConnections; }
        }
        #endregion

        #region property type
        public string type
        {
            get { return m_InstRefDecl.Type.Name; }
        }
        #endregion

        #region property is_interface_type
        public bool is_interface_type
        {
            get { return m_InstRefDecl.IsInterfaceType; }
        }
        #endregion

        #region property var_path
        public string var_path
        {
            get { return m_InstRefDecl.VarPath; }
        }
        #endregion

        #region property array_size_var_path
        public string array_size_var_path
        {
            get { return m_InstRefDecl.ArraySizeVarPath; }
        }
        #endregion
        #endregion

        #region methods
        #region method get_connected_instances
        /// <summary>
        /// A declaration alone holds no connections. This always yields an empty list, which the
        /// instance subclass uses as its fallback.
        /// </summary>
        public IList<string> get_connected_instances()
        {
            return SDH.CreatePythonListOfTpye<string>(new List<string>());
        }
        #endregion

        #region method Equals
        /// <summary>
        /// Equality depends on the wrapped declarations alone. Other implementations of the
        /// interface are compared by reference through object.Equals.
        /// </summary>
        public bool Equals(IScriptModuleInstRef other)
        {
            ScriptModuleInstRef sMIROther = other as ScriptModuleInstRef;
            if (sMIROther != null)
                return m_InstRefDecl.Equals(sMIROther.m_InstRefDecl);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleInstRef && this.Equals((IScriptModuleInstRef)obj);
        }
        #endregion

        #region method GetHashCode
        /// <summary>
        /// The hash comes from the declaration that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return m_InstRefDecl.GetHashCode();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Script view of a module variable array. The field is private, so subclasses cannot reach the
    /// wrapped object, but Equals can read another instance's field because both belong to this
    /// class.
    /// </summary>
    public class ScriptModuleVarArray : IScriptModuleVarArray, IEquatable<IScriptModuleVarArray>
    {
        #region class data
        private IModuleVarArray m_VarArray;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleVarArray(IModuleVarArray vararray)
        {
            m_VarArray = vararray;
        }
       #endregion

        #region properties
        #region property id
        public string id
        {
            get { return m_VarArray.Id; }
        }
        #endregion

        #region property type
        public string type
        {
            get { return m_VarArray.Type.Name; }
        }
        #endregion

        #region property var_path
        public string var_path
        {
            get { return m_VarArray.VarPath; }
        }
        #endregion

        #region property array_size_var_path
        public string array_size_var_path
        {
            get { return m_VarArray.ArraySizeVarPath; }
        }
        #endregion

        #region property instance_name
        public string instance_name
        {
            get { return m_VarArray.InstanceName; }
        }
        #endregion

        #region property pragmas
        public IList<string> pragmas
        {
            get { return SDH.CreatePythonListOfTpye<string>(m_VarArray.Pragmas); }
        }
        #endregion
        #endregion

        #region methods
	    #region method Equals
	    /// <summary>
	    /// Two ScriptModuleVarArray objects are equal when their wrapped arrays are equal. Any
	    /// other implementation is compared by reference.
	    /// </summary>
	    public bool Equals(IScriptModuleVarArray other)
        {
            ScriptModuleVarArray mvaOther = other as ScriptModuleVarArray;
            if (mvaOther != null)
                return m_VarArray.Equals(mvaOther.m_VarArray);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleVarArray && this.Equals((IScriptModuleVarArray)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            return m_VarArray.GetHashCode();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Script view of module metadata, reading each value from the wrapped object, which must not
    /// be null.
    /// </summary>
    public class ScriptModuleMetaData : IScriptModuleMetaData, IEquatable<IScriptModuleMetaData>
    {
        #region class data
        protected IModuleMetaData m_MetaData;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleMetaData(IModuleMetaData metadata)
        {
            m_MetaData = metadata;
        }
       #endregion

        #region properties
        #region property description
        public string description
        {
            get { return m_MetaData.Description; }
        }
        #endregion

        #region property category
        public string category
        {
            get { return m_MetaData.Category; }
        }
        #endregion

        #region property inst_prefix
        public string inst_prefix
        {
            get { return m_MetaData.InstPrefix; }
        }
        #endregion

        #region property default_inst_name
        public string default_inst_name
        {
            get
            {
                // Only IModuleMetaData2 carries a default instance name. Older metadata gives the
                // empty string.
                IModuleMetaData2 md2 = m_MetaData as IModuleMetaData2;
                if (md2 != null)
                    return md2.DefaultInstName;
                return string.Empty;
            }
        }
        #endregion
        #endregion

        #region methods
	    #region method Equals
	    /// <summary>
	    /// Equality depends on the wrapped metadata objects. Other implementations are compared by
	    /// reference.
	    /// </summary>
	    public bool Equals(IScriptModuleMetaData other)
        {
            ScriptModuleMetaData mmdOther = other as ScriptModuleMetaData;
            if (mmdOther != null)
                return m_MetaData.Equals(mmdOther.m_MetaData);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleMetaData && this.Equals((IScriptModuleMetaData)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            return m_MetaData.GetHashCode();
        }
        #endregion
        #endregion
    }

    #region IScriptModuleToplevelInfoInstance
    /// <summary>
    /// Toplevel-info wrapper bound to one module instance. It returns the home location and
    /// standard task names the instance assigned, and falls back to the declaration's defaults when
    /// the instance has none. It can also change the home and task names.
    /// </summary>
    public class ScriptModuleToplevelInfoInstance : ScriptModuleToplevelInfo, IScriptModuleToplevelInfoInstance
    {
        #region class data
        protected IModuleInstanceObject m_mio;
        protected Guid m_gdMio = Guid.Empty;
        protected int m_nProjMio = -1;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleToplevelInfoInstance(IModuleToplevelInfo toplevel, IModuleInstanceObject parentMio) : base(toplevel)
        {
            // The parent's ToplevelInfo must exist as well, because the task-name lookup reads it
            // without a null check. If any part is missing, no instance is kept and every member
            // behaves like the base class.
            if (parentMio != null && parentMio.MetaObject != null && parentMio.ToplevelInfo != null)
            {
                m_mio = parentMio;
                m_gdMio = parentMio.MetaObject.ObjectGuid;
                m_nProjMio = parentMio.MetaObject.ProjectHandle;
            }
        }
        #endregion
        #region  private methods
        public IModuleInstanceObject ModuleInstanceObject
        {
            get
            {
                // A cached instance without a MetaObject is read again by the captured GUID and
                // project handle.
                if (m_mio != null && m_mio.MetaObject == null)
                {
                    m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
                }

                return m_mio;
            }
        }
        /// <summary>
        /// Joins the task name the instance assigned with the description and flags of the task the
        /// declaration defines. Example: the instance names the High task "FastTask" and the
        /// declaration defines High, so the result is named "FastTask" with the declaration's
        /// flags. If either part is missing, the result is null.
        /// </summary>
        private IScriptModuleStdTaskInfo GetStdTaskInfo(EStandardTask task)
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            if (mio != null)
            {
                string stTaskName = mio.ToplevelInfo.GetTaskName(task);
                IModuleStandardTaskInfo mti = m_Toplevel.GetStandardTaskinfo(task);
                // An empty name counts as unassigned, so the caller falls back to the
                // declaration's task and its declared name.
                if (mti != null && !string.IsNullOrEmpty(stTaskName))
                    return new ScriptModuleStdTaskInfo(mti, stTaskName);
            }

            return null;
        }
        #endregion

        #region properties
        #region property get_home
        /// <summary>
        /// Declared with new, so it hides the base method rather than overriding it. A call through
        /// a reference typed as ScriptModuleToplevelInfo runs the base version.
        /// </summary>
        public new string get_home()
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            // Only a null home falls back to the declaration's DefaultHome. An empty string stored
            // on the instance is returned as is.
            if (mio != null && mio.ToplevelInfo != null && mio.ToplevelInfo.HomeLocation != null)
                return mio.ToplevelInfo.HomeLocation;
            return base.get_home();
        }
        #endregion

        #region property get_standard_task_high
        public new IScriptModuleStdTaskInfo get_standard_task_high()
        {
            IScriptModuleStdTaskInfo info = GetStdTaskInfo(EStandardTask.High);
            // The fallback wraps the declaration's High task under its declared name, or is null
            // when the declaration defines no such task.
            return info != null ? info : base.get_standard_task_high();
        }
        #endregion

        #region property get_standard_task_medium
        public new IScriptModuleStdTaskInfo get_standard_task_medium()
        {
            IScriptModuleStdTaskInfo info = GetStdTaskInfo(EStandardTask.Medium);
            return info != null ? info : base.get_standard_task_medium();
        }
        #endregion

        #region property get_standard_task_low
        public new IScriptModuleStdTaskInfo get_standard_task_low()
        {
            IScriptModuleStdTaskInfo info = GetStdTaskInfo(EStandardTask.Low);
            return info != null ? info : base.get_standard_task_low();
        }
        #endregion
        #endregion

        #region methods
        #region method set_home
        /// <summary>
        /// Writes the home location on the instance inside a CommitWrapper block. It does nothing
        /// when there is no instance or the instance cannot be opened for writing.
        /// </summary>
        public void set_home(string stHome)
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            if (mio != null)
            {
                IModuleInstanceObject mioWrite = SDH.GetObjToWrite<IModuleInstanceObject>(mio.MetaObject.ProjectHandle, mio.MetaObject.ObjectGuid);
                if (mioWrite != null)
                {
                    using (CommitWrapper cw = new CommitWrapper(mioWrite.MetaObject))
                    {
                        mioWrite.ToplevelInfoW.SetHomeLocation(stHome);
                    }
                }
            }
        }
        #endregion

        #region method SetStdTaskInfo
        /// <summary>
        /// Sets the name the instance uses for one standard task.
        /// </summary>
        private void SetStdTaskInfo(EStandardTask task, string stTaskName)
        {
            IModuleInstanceObject mio = ModuleInstanceObject;
            // MetaData is needed because the list of declared tasks is read from it. With no
            // instance or no MetaData, the call does nothing.
            if (mio != null && mio.MetaData != null)
            {
                // is task supported/defined? else do not set it
                if (mio.MetaData.ToplevelInfo.GetStandardTaskinfo(task) == null)
                    return;

                IModuleInstanceObject mioWrite = SDH.GetObjToWrite<IModuleInstanceObject>(mio.MetaObject.ProjectHandle, mio.MetaObject.ObjectGuid);
                if (mioWrite != null)
                {
                    using (CommitWrapper cw = new CommitWrapper(mioWrite))
                    {
                        mioWrite.ToplevelInfoW.SetTaskName(task, stTaskName);
                    }
                }
            }
        }
        #endregion
        #region method set_standard_task_high
        /// <summary>
        /// The name is stored only if the declaration defines a High task; otherwise the call is
        /// ignored.
        /// </summary>
        public void set_standard_task_high(string stTaskName)
        {
            SetStdTaskInfo(EStandardTask.High, stTaskName);
        }
        #endregion
        #region method set_standard_task_medium
        public void set_standard_task_medium(string stTaskName)
        {
            SetStdTaskInfo(EStandardTask.Medium, stTaskName);
        }
        #endregion
        #region method set_standard_task_low
        public void set_standard_task_low(string stTaskName)
        {
            SetStdTaskInfo(EStandardTask.Low, stTaskName);
        }
        #endregion
        #endregion
    }
    #endregion

    /// <summary>
    /// Declaration-level toplevel info with no module instance behind it. Home and task names come
    /// from the declaration's defaults.
    /// </summary>
    public class ScriptModuleToplevelInfo : IScriptModuleToplevelInfo, IEquatable<IScriptModuleToplevelInfo>
    {
        #region class data
        protected IModuleToplevelInfo m_Toplevel;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleToplevelInfo(IModuleToplevelInfo toplevel)
        {
            m_Toplevel = toplevel;
        }
        #endregion
        #region properties
        #region property get_home
        /// <summary>
        /// Always the declaration's default home. The instance subclass hides this method with its
        /// own version.
        /// </summary>
        public string get_home()
        {
            return m_Toplevel.DefaultHome;
        }
        #endregion

        #region property gvl_name
        public string gvl_name
        {
            get { return m_Toplevel.GVLName; }
        }
        #endregion

        #region property standard-task-high
        /// <summary>
        /// Wraps the declaration's task of the given kind under that task's declared Name. Returns
        /// null when the declaration defines no such task.
        /// </summary>
        private IScriptModuleStdTaskInfo GetStdTaskInfo(EStandardTask task)
        {
            string sTaskName = string.Empty;
            if (sTaskName != string.Empty)
                return new ScriptModuleStdTaskInfo(m_Toplevel.GetStandardTaskinfo(task), sTaskName);
            else
            {
                IModuleStandardTaskInfo mti = m_Toplevel.GetStandardTaskinfo(task);
                if (mti != null)
                    return new ScriptModuleStdTaskInfo(mti);
            }
            return null;
        }
        public IScriptModuleStdTaskInfo get_standard_task_high()
        {
            return GetStdTaskInfo(EStandardTask.High);
        }
        #endregion

        #region property standard-task-medium
        public IScriptModuleStdTaskInfo get_standard_task_medium()
        {
            return GetStdTaskInfo(EStandardTask.Medium);
        }
        #endregion

        #region property standard-task-low
        public IScriptModuleStdTaskInfo get_standard_task_low()
        {
            return GetStdTaskInfo(EStandardTask.Low);
        }
        #endregion

        #region property custom_tasks
        public IList<IScriptModuleCustomTaskInfo> custom_tasks
        {
            get
            {
                // Each custom task in the declaration gets its own wrapper, and each read builds a
                // new list of them.
                var res = Fun.Map<IModuleCustomTaskInfo, ScriptModuleCustomTaskInfo>((IModuleCustomTaskInfo info) => {return new ScriptModuleCustomTaskInfo(info);}, m_Toplevel.CustomTasks);
                return SDH.CreatePythonListOfTpye<IScriptModuleCustomTaskInfo>(res);
            }
        }
        #endregion

        #region property pragmas
        public IList<string> pragmas
        {
            get { return SDH.CreatePythonListOfTpye<string>(m_Toplevel.Pragmas); }
        }
        #endregion
        #endregion

        #region methods
        #region method Equals
        /// <summary>
        /// Equality depends on the wrapped toplevel declarations alone, so an instance subclass
        /// bound to a different module still compares equal when its declaration matches.
        /// </summary>
        public bool Equals(IScriptModuleToplevelInfo other)
        {
            ScriptModuleToplevelInfo smtiOther = other as ScriptModuleToplevelInfo;
            if (smtiOther != null)
                return m_Toplevel.Equals(smtiOther.m_Toplevel);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleToplevelInfo && this.Equals((IScriptModuleToplevelInfo)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            return m_Toplevel.GetHashCode();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Script view of one standard task. It pairs the declared task info with a name, which is
    /// either the one the instance assigned or the declared one.
    /// </summary>
    public class ScriptModuleStdTaskInfo : IScriptModuleStdTaskInfo, IEquatable<IScriptModuleStdTaskInfo>
    {
        #region class data
        protected IModuleStandardTaskInfo m_TaskInfo;
        protected string m_stTaskName;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleStdTaskInfo(IModuleStandardTaskInfo taskinfo, string name)
        {
            // An explicit name takes precedence over taskinfo.Name. This is the path used when an
            // instance has named the task.
            m_TaskInfo = taskinfo;
            m_stTaskName = name;
        }
        public ScriptModuleStdTaskInfo(IModuleStandardTaskInfo taskinfo)
        {
            m_TaskInfo = taskinfo;
            // taskinfo must not be null here, because its Name is read at once.
            m_stTaskName = taskinfo.Name;
        }
        #endregion
        #region properties
        #region property name
        public string name
        {
            get { return m_stTaskName; }
        }
        #endregion

        #region property description
        public string description
        {
            get { return m_TaskInfo.Description; }
        }
        #endregion

        #region property is_update_ios
        public bool is_update_ios
        {
            // Each flag property tests one bit of Flags. Example: Flags of DoUpdateIOS and
            // ReadOnly makes is_update_ios and is_readonly true, and is_create_if_missing false.
            get { return (m_TaskInfo.Flags & EStdTaskFlags.DoUpdateIOS) != 0; }
        }
        #endregion

        #region property is_create_if_missing
        public bool is_create_if_missing
        {
            get { return (m_TaskInfo.Flags & EStdTaskFlags.CreateIfMissing) != 0; }
        }
        #endregion

        #region property is_readonly
        public bool is_readonly
        {
            get { return (m_TaskInfo.Flags & EStdTaskFlags.ReadOnly) != 0; }
        }
        #endregion
        #endregion

        #region methods
        #region method Equals
        /// <summary>
        /// Only the task infos are compared and the name is ignored. Two wrappers of the same
        /// declared task under different names are therefore equal.
        /// </summary>
        public bool Equals(IScriptModuleStdTaskInfo other)
        {
            ScriptModuleStdTaskInfo smtiOther = other as ScriptModuleStdTaskInfo;
            if(smtiOther != null)
                return m_TaskInfo.Equals(smtiOther.m_TaskInfo);

            return base.Equals(other);
        }
        #endregion
        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleStdTaskInfo && this.Equals((IScriptModuleStdTaskInfo)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            // The hash comes from the task info alone, matching Equals.
            return m_TaskInfo.GetHashCode();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Script view of one custom task declaration, with its interval turned into whole
    /// milliseconds.
    /// </summary>
    public class ScriptModuleCustomTaskInfo : IScriptModuleCustomTaskInfo, IEquatable<IScriptModuleCustomTaskInfo>
    {
        #region class data
        protected IModuleCustomTaskInfo m_CustomTask;
        #endregion

        #region constructors and destructors
        // constructors
        public ScriptModuleCustomTaskInfo(IModuleCustomTaskInfo customtask)
        {
            m_CustomTask = customtask;
        }
        #endregion
        #region properties
        #region property method_name
        public string method_name
        {
            get { return m_CustomTask.MethodName; }
        }
        #endregion

        #region property priority
        public int priority
        {
            get { return m_CustomTask.Priority; }
        }
        #endregion

        #region property interval
        public int interval
        {
            // TotalMilliseconds is a double, and the cast keeps only the whole part. A 10-second
            // interval reads as 10000, and 2.5 ms reads as 2.
            get { return (int)m_CustomTask.Interval.TotalMilliseconds; }
        }
        #endregion

        #region property is_shared
        public bool is_shared
        {
            // is_shared and is_update_ios each test one bit of the same Flags value, so both can
            // be true at once.
            get { return (m_CustomTask.Flags & EModuleCustomTaskFlags.Shared) != 0; }
        }
        #endregion

        #region property is_update_ios
        public bool is_update_ios
        {
            get { return (m_CustomTask.Flags & EModuleCustomTaskFlags.DoUpdateIOS) != 0; }
        }
        #endregion
        #endregion

        #region methods
        #region method Equals
        /// <summary>
        /// Equality depends on the wrapped custom task objects. Other implementations are compared
        /// by reference.
        /// </summary>
        public bool Equals(IScriptModuleCustomTaskInfo other)
        {
            ScriptModuleCustomTaskInfo smctiOther = other as ScriptModuleCustomTaskInfo;
            if (smctiOther != null)
                return m_CustomTask.Equals(smctiOther.m_CustomTask);

            return base.Equals(other);
        }
        #endregion

        #region method Equals override
        public override bool Equals(object obj)
        {
            return obj is IScriptModuleCustomTaskInfo && this.Equals((IScriptModuleCustomTaskInfo)obj);
        }
        #endregion

        #region method GetHashCode
        public override int GetHashCode()
        {
            return m_CustomTask.GetHashCode();
        }
        #endregion
        #endregion
    }
}

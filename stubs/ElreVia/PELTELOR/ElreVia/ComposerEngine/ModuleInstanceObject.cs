// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleInstanceObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// A module instance: an object of the project (its name is the instance name) of a module (by its path). Below it lie
    /// its slots (<see cref="ModuleSlotObject"/>), below them the instances they own and the references to others. An
    /// instance that lies in no slot is a toplevel instance: it generates into its <see cref="Application"/>.
    /// </summary>
    [TypeGuid("{5B7C1E93-4F28-4D60-A3B5-E9D2C08F1A47}")]
    public class ModuleInstanceObject : GenericObject2, IModuleInstanceObject, IModuleInstance, IOrderedSubObjects
    {
        readonly Dictionary<string, IInstanceData> _data = new Dictionary<string, IInstanceData>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The elements the extensions' instance data factories store, by "prefix.DataId".</summary>
        [DefaultSerialization("InstanceData")]
        Dictionary<string, object> _elems = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        [DefaultSerialization("IoMappings")]
        List<IoMapping> _ioMappings = new List<IoMapping>();

        [DefaultSerialization("ParameterValues")]
        List<ParamValue> _paramValues = new List<ParamValue>();

        /// <summary>The names of the tasks the (toplevel) instance names for the standard tasks HIGH, MEDIUM, LOW; empty: its module's.</summary>
        [DefaultSerialization("InstReferences")]
        List<ModuleInstRef> _instRefs = new List<ModuleInstRef>();

        [DefaultSerialization("TaskNames")]
        string[] _taskNames = { string.Empty, string.Empty, string.Empty };

        public IMetaObject MetaObject { get; set; }

        /// <summary>The path of the instance's module (its name).</summary>
        [DefaultSerialization("ModulePath")]
        public string ModulePath { get; set; }

        /// <summary>For a toplevel instance, the application it generates into.</summary>
        [DefaultSerialization("Application")]
        public Guid Application { get; set; }

        public Guid InstanceGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid; }
        }

        public string InstanceName
        {
            get { return MetaObject == null ? null : MetaObject.Name; }
        }

        public IModule MetaData
        {
            get { return ModulePath == null || MetaObject == null ? null : ModuleRepository.Find(MetaObject.ProjectHandle, ModulePath); }
        }

        public IModuleInstance Parent
        {
            get
            {
                if (MetaObject == null || MetaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                IObjectManager objectMgr = SystemInstances.ObjectMgr;
                var slot = objectMgr.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid).Object as ModuleSlotObject;
                if (slot == null || slot.MetaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                return objectMgr.GetObjectToRead(MetaObject.ProjectHandle, slot.MetaObject.ParentObjectGuid).Object as IModuleInstance;
            }
        }

        public IToplevelInfo ToplevelInfo
        {
            get { return MetaObject != null && Parent == null ? new ToplevelInfo(Application, _taskNames) { Project = MetaObject.ProjectHandle } : null; }
        }

        public IList<ISlotInstance> Slots
        {
            get
            {
                if (MetaObject == null)
                    return new ISlotInstance[0];
                IObjectManager objectMgr = SystemInstances.ObjectMgr;
                return MetaObject.SubObjectGuids.Select(g => objectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<ModuleSlotObject>().Cast<ISlotInstance>().ToList();
            }
        }

        /// <summary>
        /// The data of the extension under the name; the standard generator's std.VisuInfo is there from the start. The data of
        /// an extension's instance data factory (<see cref="IModuleInstanceDataFactory.DataId"/>) is made over the element the
        /// instance stores for it (created by the factory on first use); it may be changed while the instance is to modify
        /// (or not yet in a project).
        /// </summary>
        public IInstanceData GetInstanceData(string stExtensionPrefix, string stName)
        {
            IInstanceData data;
            string stKey = stExtensionPrefix + "." + stName;
            if (!_data.TryGetValue(stKey, out data) && string.Equals(stKey, "std.VisuInfo", StringComparison.OrdinalIgnoreCase))
                _data.Add(stKey, data = new VisuInfo());
            if (data != null)
                return data;
            IModuleInstanceDataFactory factory = ComposerExtensions.All.OfType<IComposerExtension2>()
                .Where(e => string.Equals(e.ExtensionPrefix, stExtensionPrefix, StringComparison.OrdinalIgnoreCase))
                .SelectMany(e => e.InstanceDataFactories ?? new IModuleInstanceDataFactory[0])
                .FirstOrDefault(f => string.Equals(f.DataId, stName, StringComparison.OrdinalIgnoreCase));
            if (factory == null)
                return null;
            object elem;
            if (!_elems.TryGetValue(stKey, out elem))
                _elems[stKey] = elem = factory.CreateElem(ModuleDataElemFactory.Instance);
            return factory.Create(ModuleDataElemFactory.Instance, (IModuleDataElem)elem, MetaObject == null || MetaObject.IsToModify);
        }

        public IEnumerable<IIoMapping> IoMapping
        {
            get { return _ioMappings.ToList(); }
        }

        /// <summary>Connects the IO (replacing its mapping); a null connection removes its mapping.</summary>
        public void SetIoMapping(string stDeclId, IIoConnection connection)
        {
            _ioMappings.RemoveAll(m => string.Equals(m.DeclId, stDeclId, StringComparison.OrdinalIgnoreCase));
            if (connection != null)
                _ioMappings.Add(new IoMapping(stDeclId, connection));
        }

        public IEnumerable<IParamValue> ParameterValues
        {
            get { return _paramValues.ToList(); }
        }

        /// <summary>Sets the parameter's value (replacing it); null removes it (the module's default applies).</summary>
        public void SetParameterValue(string stDeclId, string stValue)
        {
            _paramValues.RemoveAll(v => string.Equals(v.DeclId, stDeclId, StringComparison.OrdinalIgnoreCase));
            if (stValue != null)
                _paramValues.Add(new ParamValue(stDeclId, stValue));
        }

        /// <summary>Names the task of the application that stands for the module's standard task (empty: the module's).</summary>
        public void SetTaskName(EStandardTask task, string stTaskName)
        {
            _taskNames[(int)task] = stTaskName ?? string.Empty;
        }

        public void SetInstanceData(string stExtensionPrefix, string stName, IInstanceData data)
        {
            _data[stExtensionPrefix + "." + stName] = data;
        }


        public void SetParamValue(IParamValue value)
        {
            SetParameterValue(value.DeclId, value.Value);
        }

        public void RemoveParamValue(string stDeclId)
        {
            SetParameterValue(stDeclId, null);
        }

        public void RemoveIoMapping(string stDeclId)
        {
            SetIoMapping(stDeclId, null);
        }

        public IEnumerable<IModuleInstRef> InstReferences
        {
            get { return _instRefs.Cast<IModuleInstRef>().ToList(); }
        }

        public void SetReferencedInstances(IModuleInstRef instRef)
        {
            RemoveReferencedInstances(instRef.DeclId);
            _instRefs.Add(new ModuleInstRef(instRef.DeclId, instRef.Instances));
        }

        public void RemoveReferencedInstances(string stDeclId)
        {
            _instRefs.RemoveAll(r => string.Equals(r.DeclId, stDeclId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The toplevel information, to be changed: the home sets the application (found by its name in the project), tasks their names.</summary>
        public IToplevelInfoW ToplevelInfoW
        {
            get { return ToplevelInfo == null ? null : new ToplevelInfoW(this); }
        }

        /// <summary>Sets the application the toplevel instance generates into by its name (a name of no application: none).</summary>
        internal void SetHomeLocation(string stHome)
        {
            Application = Guid.Empty;
            if (string.IsNullOrEmpty(stHome) || MetaObject == null)
                return;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid guid in objectMgr.GetAllObjects(MetaObject.ProjectHandle, stHome.Substring(stHome.LastIndexOf('.') + 1)))
            {
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(objectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid).ObjectType))
                {
                    Application = guid;
                    return;
                }
            }
        }

        public ModuleOwnership Ownership
        {
            get { return MetaObject == null ? ModuleOwnership.None : Parent == null ? ModuleOwnership.Toplevel : ModuleOwnership.Submodule; }
        }

        /// <summary>The slot object the instance lies in; null for a toplevel instance.</summary>
        public IModuleSlotObject ParentSlotObject
        {
            get
            {
                if (MetaObject == null || MetaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                return SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid).Object as IModuleSlotObject;
            }
        }

        /// <summary>An IEC identifier: a letter or '_' first, then letters, digits and single '_'.</summary>
        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName) && System.Text.RegularExpressions.Regex.IsMatch(stName, "^[A-Za-z_][A-Za-z0-9_]*$") && !stName.Contains("__");
        }

        public Guid GetChildAt(int nIndex)
        {
            return MetaObject.SubObjectGuids[nIndex];
        }

        public int GetChildIndex(Guid gdChild)
        {
            return MetaObject == null ? -1 : Array.IndexOf(MetaObject.SubObjectGuids, gdChild);
        }
        public override string ToString()
        {
            return InstanceName + " : " + ModulePath;
        }
    }
}

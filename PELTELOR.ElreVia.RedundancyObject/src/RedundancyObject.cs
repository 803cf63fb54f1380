// Written for this build: the redundancy object of the redundancy plug-ins (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RedundancyObject;

// In 219's namespace and internal: 219 names the class plainly, while 218's "RedundancyObject.X" means the namespace.
namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// The redundancy configuration below an application: the settings, the device it belongs to, the synchronized
    /// and the non-synchronized areas (those of the device description first, then the user's), the registered areas
    /// in order, and what the device description allows the editor to show.
    /// </summary>
    [TypeGuid("{C3E8D5B1-7A24-4F0E-9B6C-2D41A8F7E359}")]
    [StorageVersion("3.4.0.0")]
    internal class RedundancyObject : GenericObject2, IRedundancyObject5, ILanguageModelProvider
    {
        [DefaultSerialization("Settings")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        IRedundancySettings _settings = new RedundancySettings();

        [DefaultSerialization("DeviceObjectGuid")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        Guid _deviceObjectGuid = Guid.NewGuid(); // its hidden device: the editor adds the device under this guid when it is missing

        [DefaultSerialization("LibraryName")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string _stLibraryName = string.Empty;

        [DefaultSerialization("OrderedRegisteredAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<Guid> _orderedRegisteredAreas = new List<Guid>();

        [DefaultSerialization("RedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<IRedundantArea> _redundantAreas = new List<IRedundantArea>();

        [DefaultSerialization("DefaultRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<IRedundantArea> _defaultRedundantAreas = new List<IRedundantArea>();

        [DefaultSerialization("NonRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<INonRedundantArea> _nonRedundantAreas = new List<INonRedundantArea>();

        [DefaultSerialization("DefaultNonRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<INonRedundantArea> _defaultNonRedundantAreas = new List<INonRedundantArea>();

        [DefaultSerialization("AllowedPages")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string[] _allowedPages = new string[0];

        [DefaultSerialization("AllowedSettingsTabs")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string[] _allowedSettingsTabs = new string[0];

        [DefaultSerialization("LocatedReadonly")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        bool _bLocatedReadonly;

        [DefaultSerialization("LocatedHidden")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        bool _bLocatedHidden;

        [DefaultSerialization("DisablePointerChecks")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        bool _bDisablePointerChecks;

        public IMetaObject MetaObject { get; set; }

        public IRedundancySettings Settings { get { return _settings; } set { _settings = value; } }

        public Guid DeviceObjectGuid { get { return _deviceObjectGuid; } set { _deviceObjectGuid = value; } }

        public string LibraryName { get { return _stLibraryName; } set { _stLibraryName = value ?? string.Empty; } }

        public List<Guid> OrderedRegisteredAreas { get { return _orderedRegisteredAreas; } set { _orderedRegisteredAreas = value; } }

        public List<IRedundantArea> RedundantAreas => _redundantAreas;

        public List<IRedundantArea> DefaultRedundantAreas => _defaultRedundantAreas;

        public List<INonRedundantArea> NonRedundantAreas
        {
            get { return _nonRedundantAreas; }
            set { _nonRedundantAreas = value ?? new List<INonRedundantArea>(); }
        }

        public List<INonRedundantArea> DefaultNonRedundantAreas => _defaultNonRedundantAreas;

        public string[] AllowedPages { get { return _allowedPages; } set { _allowedPages = value; } }

        public string[] AllowedSettingsTabs { get { return _allowedSettingsTabs; } set { _allowedSettingsTabs = value; } }

        public bool LocatedReadonly { get { return _bLocatedReadonly; } set { _bLocatedReadonly = value; } }

        public bool LocatedHidden { get { return _bLocatedHidden; } set { _bLocatedHidden = value; } }

        /// <summary>The subsequent flag is written whenever the areas change, not only before a compile.</summary>
        public bool WriteSubsequentFlagOnlyBeforeCompile => false;

        public bool DisablePointerChecks { get { return _bDisablePointerChecks; } set { _bDisablePointerChecks = value; } }

        /// <summary>Adds a synchronized area of that start address and size; its id follows the highest one.</summary>
        public void RegisterRedundantArea(string start, long size)
        {
            long nId = _redundantAreas.Count == 0 ? 0 : _redundantAreas.Max(a => a.Id) + 1;
            _redundantAreas.Add(new RedundantArea(nId, start, size, false));
        }

        /// <summary>Marks the object (POU or GVL) as not synchronized; once only.</summary>
        public void RegisterNonRedundantArea(Guid objectGuid)
        {
            if (_nonRedundantAreas.Any(a => a.ObjectGuid == objectGuid))
                return;
            long nId = _nonRedundantAreas.Count == 0 ? 0 : _nonRedundantAreas.Max(a => a.Id) + 1;
            _nonRedundantAreas.Add(new NonRedundantArea(nId, objectGuid));
        }

        public void UnregisterNonRedundantArea(Guid objectGuid)
        {
            _nonRedundantAreas.RemoveAll(a => a.ObjectGuid == objectGuid);
        }

        /// <summary>Drops the non-synchronized areas the device description gave.</summary>
        public void UnregisterAllDefaultNonRedundantAreasAddedByDevDesc()
        {
            _defaultNonRedundantAreas.RemoveAll(a => a.FromDevDesc);
        }

        /// <summary>Drops the synchronized areas the device description gave.</summary>
        public void UnregisterAllDefaultRedundantAreasAddedByDevDesc()
        {
            _defaultRedundantAreas.RemoveAll(a => a.FromDevDesc);
        }

        public void UnregisterAllDefaultNonRedundantAreas()
        {
            _defaultNonRedundantAreas.Clear();
            DefaultNonRedundantAreasChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DefaultNonRedundantAreasChanged;

        /// <summary>True when a default area names this object (name compared ignoring case) of this kind.</summary>
        public bool IsDefaultNonRedundantArea(string stName, ObjectType objectType) =>
            _defaultNonRedundantAreas.Any(a => a.ObjectType == objectType && string.Equals(a.Name, stName, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a default area by name (once), entered by the user (not from the device description).</summary>
        public void RegisterDefaultNonRedundantArea(string stName, ObjectType objectType)
        {
            if (IsDefaultNonRedundantArea(stName, objectType))
                return;
            long nId = _defaultNonRedundantAreas.Count == 0 ? 0 : _defaultNonRedundantAreas.Max(a => a.Id) + 1;
            _defaultNonRedundantAreas.Add(new NonRedundantArea(nId, stName, objectType, false));
            DefaultNonRedundantAreasChanged?.Invoke(this, EventArgs.Empty);
        }

        public void UnregisterDefaultNonRedundantArea(string stName, ObjectType objectType)
        {
            if (_defaultNonRedundantAreas.RemoveAll(a => a.ObjectType == objectType && string.Equals(a.Name, stName, StringComparison.OrdinalIgnoreCase)) > 0)
                DefaultNonRedundantAreasChanged?.Invoke(this, EventArgs.Empty);
        }

        public Guid[] GetLocalPrograms() => Children(ParentGuid, ObjectType.Program);

        public Guid[] GetGlobalPrograms() => Children(Guid.Empty, ObjectType.Program);

        public Guid[] GetLocalGVLs() => Children(ParentGuid, ObjectType.Gvl);

        public Guid[] GetGlobalGVLs() => Children(Guid.Empty, ObjectType.Gvl);

        /// <summary>Nothing to add to the language model late: the areas are read by the compile events.</summary>
        public void AddLateLanguageModel(AddLanguageModelEventArgs e)
        {
        }

        /// <summary>
        /// The object's language model: in its application (the parent), naming the object so that it can be removed and
        /// put again; it declares nothing, as the areas are read by the compile events.
        /// </summary>
        public string GetLanguageModel()
        {
            var model = new System.Xml.Linq.XElement("language-model");
            if (ParentGuid != Guid.Empty)
                model.SetAttributeValue("application-id", ParentGuid.ToString());
            if (MetaObject != null)
                model.SetAttributeValue("object-id", MetaObject.ObjectGuid.ToString());
            return model.ToString();
        }

        Guid ParentGuid => MetaObject == null ? Guid.Empty : MetaObject.ParentObjectGuid;

        /// <summary>The programs (POUs whose declaration starts with PROGRAM) or GVLs directly below the parent (the POU pool when empty).</summary>
        Guid[] Children(Guid parent, ObjectType type)
        {
            if (MetaObject == null)
                return new Guid[0];
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProject = MetaObject.ProjectHandle;
            var result = new List<Guid>();
            foreach (Guid guid in objectMgr.GetAllObjects(nProject))
            {
                IMetaObjectStub mos = objectMgr.GetMetaObjectStub(nProject, guid);
                if (mos.ParentObjectGuid != parent)
                    continue;
                if (type == ObjectType.Gvl ? typeof(GVLObject.IGVLObject).IsAssignableFrom(mos.ObjectType) : IsProgram(objectMgr, nProject, mos))
                    result.Add(guid);
            }
            return result.ToArray();
        }

        static bool IsProgram(IObjectManager objectMgr, int nProject, IMetaObjectStub mos)
        {
            if (!typeof(POUObject.IPOUObject).IsAssignableFrom(mos.ObjectType))
                return false;
            var pou = objectMgr.GetObjectToRead(nProject, mos.ObjectGuid).Object as POUObject.IPOUObject;
            var declaration = pou?.Interface as VarDeclObject.ITextVarDeclObject;
            return declaration != null && declaration.TextDocument.Text.TrimStart().StartsWith("PROGRAM", StringComparison.OrdinalIgnoreCase);
        }
    }
}

// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleSlotObject: a plain replacement so the parts compile and run; not the real host.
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
    /// A slot of a module instance (an object below the instance) of the slot declaration of its id: the instances below it
    /// (owned) and the references to others (<see cref="ModuleReferenceObject"/>, the connection themselves), in order.
    /// </summary>
    [TypeGuid("{A41F6C27-9E3B-4B85-8D10-F7C6E2B94D3A}")]
    public class ModuleSlotObject : GenericObject2, IModuleSlotObject2, ISlotInstance2, IOrderedSubObjects
    {
        public IMetaObject MetaObject { get; set; }

        string _stSlotId;

        /// <summary>The id of the slot in its module's declaration (the object's name when none is set).</summary>
        [DefaultSerialization("SlotId")]
        public string SlotId
        {
            get { return _stSlotId ?? (MetaObject == null ? null : MetaObject.Name); }
            set { _stSlotId = value; }
        }

        public Guid InstanceGuid
        {
            get { return MetaObject == null ? Guid.Empty : MetaObject.ObjectGuid; }
        }

        /// <summary>The declaration of the slot in the module of the instance above; null when it declares none of the id.</summary>
        public IModuleSlotDecl Declaration
        {
            get
            {
                if (MetaObject == null || MetaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                var owner = SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid).Object as IModuleInstanceObject;
                IModule module = owner == null ? null : owner.MetaData;
                return module == null ? null : module.Slots.FirstOrDefault(s => string.Equals(s.Id, SlotId, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The instances in the slot, in order: an owned instance (ownership Parent), a reference (the reference object; its
        /// ownership Reference, Decouple when decoupled). A reference to an instance that is gone connects nothing: it is left out.
        /// </summary>
        public IList<IModuleConnection> Modules
        {
            get
            {
                var connections = new List<IModuleConnection>();
                if (MetaObject == null)
                    return connections;
                IObjectManager objectMgr = SystemInstances.ObjectMgr;
                int nProj = MetaObject.ProjectHandle;
                foreach (Guid child in MetaObject.SubObjectGuids)
                {
                    IObject obj = objectMgr.GetObjectToRead(nProj, child).Object;
                    var instance = obj as IModuleInstance;
                    if (instance != null)
                        connections.Add(new ModuleConnection(ESlotOwnership.Parent, instance));
                    else if (obj is ModuleReferenceObject && ((ModuleReferenceObject)obj).Target != null)
                        connections.Add((ModuleReferenceObject)obj);
                }
                return connections;
            }
        }

        public int NumConnections
        {
            get { return Modules.Count; }
        }

        public int GetChildIndex(Guid gdChild)
        {
            return MetaObject == null ? -1 : Array.IndexOf(MetaObject.SubObjectGuids, gdChild);
        }

        public override string ToString()
        {
            return SlotId;
        }
    }
}

// The part's own missing class (213, Protocols.PreventModification), written for this build from its one caller
// (PreventObjectModification.CreateObjectService): the protected GVL or POU that a plug-in keeps below each PLC, found by
// its tag; the legacy object is the one older projects held once, under a fixed guid.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeBase.Helper;
using CodeObject;

namespace Protocols.PreventModification
{
    /// <summary>The protected object (GVL or POU) of one name and tag, kept below each PLC of a project.</summary>
    internal class ObjectService : IObjectService
    {
        private readonly string objectTag;
        private readonly string folderName;
        private readonly ModificationOption modificationOption;
        private readonly ObjectType objectType;

        public ObjectService(Guid legacyObjectGuid, string objectTag, string objectName, string folderName,
            ModificationOption modificationOption, ObjectType objectType)
        {
            LegacyObjectGuid = legacyObjectGuid;
            this.objectTag = objectTag;
            ObjectName = objectName;
            this.folderName = folderName;
            this.modificationOption = modificationOption;
            this.objectType = objectType;
        }

        public Guid LegacyObjectGuid { get; }

        public string ObjectName { get; }

        /// <summary>The legacy object at the top of the project (in the top folder of the folder name, made when missing), once.</summary>
        public ObjectRef CreateLegacyObject(int projectHandle)
        {
            var legacyRef = new ObjectRef(projectHandle, LegacyObjectGuid);
            if (!legacyRef.Exists())
            {
                Guid parentGuid = string.IsNullOrEmpty(folderName) ? Guid.Empty : GetOrCreateTopFolder(projectHandle);
                CreateObject(projectHandle, parentGuid, LegacyObjectGuid, null);
                AddPreventModification(projectHandle, LegacyObjectGuid);
            }
            return legacyRef;
        }

        public IEnumerable<ObjectRef> GetObjects(int projectHandle)
        {
            return AP.PreventObjectModification.GetObjectRefs(projectHandle, objectTag);
        }

        public IMetaObjectStub GetStubFromPlc(IMetaObjectStub referenceStub)
        {
            return AP.PreventObjectModification.GetStubsFromPlc(referenceStub, objectTag).FirstOrDefault();
        }

        public void AddPreventModification(int projectHandle, Guid objectGuid)
        {
            AP.PreventObjectModification.Add(projectHandle, objectGuid, modificationOption, objectTag);
        }

        /// <summary>Writes the texts into the object of the reference's PLC (made in its application when missing).</summary>
        public void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent, string implementationContent,
            Action<IEditor> afterUpdate = null)
        {
            IMetaObjectStub stub = GetOrCreateStubFromPlc(referenceStub, null);
            AP.PreventObjectModification.TryModifyAndSaveObject(stub, editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, interfaceContent);
                if (objectType == ObjectType.Pou)
                {
                    EmbeddedImplemetationHelper.UpdateText(editor, implementationContent);
                }
                afterUpdate?.Invoke(editor);
            });
        }

        /// <summary>Writes the interface text and the implementation object into the POU of the reference's PLC.</summary>
        public void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent,
            IImplementationObject implementationObject, out Guid objectGuid, Action<IEditor> afterUpdate = null)
        {
            IMetaObjectStub stub = GetOrCreateStubFromPlc(referenceStub, implementationObject);
            objectGuid = stub.ObjectGuid;
            AP.PreventObjectModification.TryModifyAndSaveObject(stub, editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, interfaceContent);
                if (implementationObject != null && editor.GetObject<IPOUObject>(true) is IPOUObject pou)
                {
                    pou.Implementation = implementationObject;
                }
                afterUpdate?.Invoke(editor);
            });
        }

        private IMetaObjectStub GetOrCreateStubFromPlc(IMetaObjectStub referenceStub, IImplementationObject implementationObject)
        {
            IMetaObjectStub stub = GetStubFromPlc(referenceStub);
            if (stub != null)
            {
                return stub;
            }
            IMetaObjectStub application = referenceStub.GetApplicationFrom()
                ?? throw new InvalidOperationException($"No application holds \"{ObjectName}\" for the object \"{referenceStub.Name}\".");
            Guid objectGuid = Guid.NewGuid();
            CreateObject(application.ProjectHandle, application.ObjectGuid, objectGuid, implementationObject);
            AddPreventModification(application.ProjectHandle, objectGuid);
            return Stubber.ToStub(application.ProjectHandle, objectGuid);
        }

        private void CreateObject(int projectHandle, Guid parentGuid, Guid objectGuid, IImplementationObject implementationObject)
        {
            if (objectType == ObjectType.Gvl)
            {
                GvlHelper.CreateGvl(projectHandle, parentGuid, objectGuid, ObjectName);
                return;
            }
            var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.POUObjectGuid);
            pou.Implementation = implementationObject ?? PouHelper.CreateSTImplementationObject();
            SystemInstances.ObjectMgr.AddObject(projectHandle, parentGuid, objectGuid, pou, ObjectName, -1);
        }

        private Guid GetOrCreateTopFolder(int projectHandle)
        {
            IObjectManager objectManager = SystemInstances.ObjectMgr;
            foreach (Guid guid in objectManager.GetAllObjects(projectHandle))
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(projectHandle, guid);
                if (stub.ParentObjectGuid == Guid.Empty && stub.Name == folderName && stub.IsType<IFolderObject>())
                {
                    return guid;
                }
            }
            var folder = ComponentManager.Singleton.CreateInstance<IObject>(ObjectGuids.FolderObjectGuid);
            return objectManager.AddObject(projectHandle, Guid.Empty, Guid.NewGuid(), folder, folderName, -1);
        }
    }
}

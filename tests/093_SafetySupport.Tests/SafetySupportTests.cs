using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using SafetySupport;
using Xunit;

namespace SafetySupport.Tests
{
    /// <summary>The objects-imported manager is implemented elsewhere; here the test registers one as the host would.</summary>
    [TypeGuid("{51020c01-7bd0-46da-81c0-e2499beab197}")]
    [SystemInterface("SafetySupport.IObjectsImportedManager")]
    public class TestObjectsImportedManager : IObjectsImportedManager
    {
        public bool IsImportingSafetyProject => false;
        public bool AreObjectsImported => false;
        public bool IsObjectImported(int projectHandle, Guid objectGuid) => false;
        public bool IsObjectImported(IMetaObjectStub stub) => false;
        public bool IsObjectImported(IMetaObject metaObject) => false;
        public void SuspendAll() { }
        public void ResumeAll() { }
        public void Suspend(params Guid[] objectGuids) { }
        public void Resume(params Guid[] objectGuids) { }
        public IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid) => null;
        public IMetaObject GetObjectToModify(IMetaObjectStub stub) => null;
        public IMetaObject GetObjectToModify(IMetaObject metaObject) => null;
    }

    public class SafetySupportTests
    {
        [Fact]
        public void ObjectsImportedIsTheSystemInstanceOfTheHost()
        {
            Assert.Null(Plugin.SystemInstances.ObjectsImported);

            ComponentManager.Singleton.CreateSystemInstances(null);

            Assert.IsType<TestObjectsImportedManager>(Plugin.SystemInstances.ObjectsImported);
            Assert.Equal(Guids.ObjectGuids.ObjectsImportedManagerGuid, TypeGuidAttribute.FromObject(Plugin.SystemInstances.ObjectsImported).Guid);
        }
    }
}

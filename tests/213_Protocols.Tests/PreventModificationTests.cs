using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Protocols.PreventModification;
using Xunit;

namespace Protocols.Tests
{
    public class PreventModificationTests
    {
        [Fact]
        public void TheGuardRefusesRenameAndRemovalOfAProtectedObjectButRenamesItItself()
        {
            var project = new Project();
            Guid motor = project.Add(project.Application, new TestObject(), "Motor");
            Guid pump = project.Add(project.Application, new TestObject(), "Pump");
            var guard = ComponentManager.Singleton.GetSystemInstance<IPreventObjectModification>();

            // Motor: only modifying and editing allowed; Pump: everything but removal.
            guard.Add(project.Handle, motor, ModificationOption.EditOrModify, "test");
            guard.Add(project.Handle, pump, ModificationOption.All & ~ModificationOption.Remove, "test");

            Assert.Throws<PreventObjectModificationException>(() => SystemInstances.ObjectMgr.RenameObject(project.Handle, motor, "Engine"));
            Assert.Throws<PreventObjectModificationException>(() => SystemInstances.ObjectMgr.RemoveObject(project.Handle, motor));
            Assert.Throws<PreventObjectModificationException>(() => SystemInstances.ObjectMgr.RemoveObject(project.Handle, pump));
            SystemInstances.ObjectMgr.RenameObject(project.Handle, pump, "Fan");
            Assert.Equal("Motor", SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, motor).Name);
            Assert.Equal("Fan", SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, pump).Name);

            // The guard's own rename passes its protection, and the protection stays afterwards.
            guard.RenameObject(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, motor), "Engine");
            Assert.Equal("Engine", SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, motor).Name);
            Assert.Equal(ModificationOption.EditOrModify, guard.GetModificationOption(project.Handle, motor));
            Assert.Equal(new[] { motor, pump }, guard.GetObjectRefs(project.Handle, "test").Select(r => r.ObjectGuid).OrderBy(g => g == pump));
        }
    }
}

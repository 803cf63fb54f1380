using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Protocols.Verifiers;
using Xunit;

namespace Protocols.Tests
{
    /// <summary>Test double of the origin variable store (its implementation, part 213, is not in the build).</summary>
    [TypeGuid("{0b7e4c1a-2f63-4d58-9a41-6c2e8f1d3a01}")]
    [SystemInterface("Protocols.Verifiers.IStoreOriginVariable")]
    public class TestStoreOriginVariable : IStoreOriginVariable
    {
        public List<IVerifyOriginVariable> Verifiers { get; } = new List<IVerifyOriginVariable>();

        public void AddVerifyOriginVariables(IVerifyOriginVariable originVariables) => Verifiers.Add(originVariables);

        public IEnumerable<OriginVariable> GetVariables() => Verifiers.SelectMany(v => v.GetOriginVariables());
    }

    /// <summary>A binding of a device, the tenth of its kind: its rows are at 10002 (+ index).</summary>
    public class TestBinding : IDeviceBinding, IDeviceIndexed
    {
        [PositionId(10002, 4)]
        public string Point { get; set; }

        [PositionId(7)]
        public int Plain { get; set; }

        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
    }

    public class TestObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>A protocol's verifier, a system instance as the host creates it.</summary>
    [TypeGuid("{0b7e4c1a-2f63-4d58-9a41-6c2e8f1d3a02}")]
    [SystemInterface("Protocols.Tests.TestVerifier")]
    public class TestVerifier : BaseVerifyOriginVariable
    {
        public static TestBinding Binding;

        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            yield return CreateOriginVariable(Binding, "Point", 10002, 4);
            yield return CreateOriginVariable(Binding, "Plain", 7);
        }
    }

    public class OriginVariableTests
    {
        [Fact]
        public void VerifierRegistersWhenAllSystemInstancesExistAndGivesPositionsOfItsBinding()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int handle = SystemInstances.Engine.Projects.CreateProject("protocols.project", false).Handle;
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid guid = objectManager.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestObject(), "Dnp3", -1);
            TestVerifier.Binding = new TestBinding { Index = 3 };
            TestVerifier.Binding.SetDeviceBinding(objectManager.GetObjectToRead(handle, guid));

            var store = (TestStoreOriginVariable)ComponentManager.Singleton.GetSystemInstance<IStoreOriginVariable>();
            Assert.Same(ComponentManager.Singleton.GetSystemInstance<TestVerifier>(), Assert.Single(store.Verifiers));

            OriginVariable[] variables = store.GetVariables().ToArray();
            Assert.Equal(new[] { "Point", "Plain" }, variables.Select(v => v.VariableName));
            Assert.Equal(new long[] { 10005, 10 }, variables.Select(v => v.PositionId));
            Assert.Equal(new short[] { 4, 0 }, variables.Select(v => v.PositionOffset));
            Assert.All(variables, v => Assert.Equal(guid, v.ObjectGuid));
            Assert.All(variables, v => Assert.Equal(handle, v.ProjectHandle));
        }
    }
}

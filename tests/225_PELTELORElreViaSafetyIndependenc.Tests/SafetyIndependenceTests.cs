using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Safety;
using Xunit;

namespace PELTELOR.ElreVia.SafetyIndependence.Tests
{
    /// <summary>The safety independence plug-in as the host loads it from the program folder.</summary>
    public class SafetyIndependenceTests
    {
        class Folder : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        class SafetyApplication : IObject, ISafetyCodeObject, ISafetyApplicationObject
        {
            public IMetaObject MetaObject { get; set; }
            public ISafetyCheckerParams CheckerParams => null;
        }

        class Node : ICrossReferenceNode
        {
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
            public IAccessInfo AccessInfo => null;
            public int ProjectHandle { get; set; }
            public Guid ObjectGuid { get; set; }
            public ISignature Signature => null;
            public IVariable Variable => null;
            public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject => null;
            public string NameText => null;
            public string AccessText => null;
            public string TypeText => null;
            public string AddressText => null;
            public string Location => null;
            public string CommentText => null;
            public CrossReferenceMatchType MatchType => CrossReferenceMatchType.Full;
            public CrossReferenceScopeType ScopeType => CrossReferenceScopeType.Document;
        }

        static void StartHost()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        [Fact]
        public void TheCrossReferenceViewLeavesOutNodesOfSafetyApplications()
        {
            StartHost();
            var cache = ComponentManager.Singleton.PlugInCache;
            var filter = ComponentManager.Singleton.CreateInstance<ICrossReferenceViewFilterProvider>(cache.GetTypes(typeof(ICrossReferenceViewFilterProvider).FullName).Single());
            var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int handle = SystemInstances.Engine.Projects.CreateProject("safety.project", false).Handle;
            Guid safetyApp = objectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new SafetyApplication(), "SafetyApp", -1);
            Guid safetyPou = objectMgr.AddObject(handle, safetyApp, Guid.NewGuid(), new Folder(), "SafetyPou", -1);
            Guid plainPou = objectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new Folder(), "Pou", -1);

            Assert.True(filter.IsNodeToRemove(new Node { ProjectHandle = handle, ObjectGuid = safetyPou }));
            Assert.False(filter.IsNodeToRemove(new Node { ProjectHandle = handle, ObjectGuid = plainPou }));
            Assert.False(filter.IsNodeToRemove(null));
        }

        [Fact]
        public void TheDependencyManagerIsASystemInstanceOfTheRunningHost()
        {
            StartHost();
            Assert.IsType<DependencyManager>(ComponentManager.Singleton.GetSystemInstance("PELTELOR.ElreVia.SafetyIndependence.IDependencyManager"));
        }
    }
}

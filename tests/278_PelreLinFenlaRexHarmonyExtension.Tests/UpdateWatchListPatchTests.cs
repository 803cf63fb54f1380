using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/; the hub (019) hands the UI-ready event to the part's patcher, which patches
    /// the online manager's application and device monitoring.
    /// </summary>
    public class UpdateWatchListPatchTests
    {
        class VarRef : IVarRef
        {
            public IAddressInfo AddressInfo => null;
            public Guid ApplicationGuid { get; set; }
            public IExpression WatchExpression => null;
            public bool GetFlag(VarRefFlag flag) => false;
        }

        class MonitoringExpression : IMonitoringExpression
        {
            public IVarRef VarRef { get; } = new VarRef();
            public bool Forced { get; set; }
        }

        [Fact]
        public void WatchListIsRebuiltOnlyWhenItsExpressionsChanged()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            var application = new OnlineApplication(Guid.NewGuid(), Guid.NewGuid(), null);
            var speed = new MonitoringExpression();
            var state = new MonitoringExpression();
            application.AddMonitoringExpression(speed);
            application.AddMonitoringExpression(state);

            Assert.True(application.UpdateWatchList());
            Assert.False(application.UpdateWatchList());
            application.RemoveMonitoringExpression(state);
            Assert.True(application.UpdateWatchList());

            Assert.Equal(new IMonitoringExpression[] { speed }, application.WatchList.Expressions);
            Assert.Equal(2, application.WatchList.Rebuilds);
        }

        [Fact]
        public void RemovingTheLastExpressionEmptiesTheWatchListOnce()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            var application = new OnlineApplication(Guid.NewGuid(), Guid.NewGuid(), null);
            var speed = new MonitoringExpression();
            application.AddMonitoringExpression(speed);
            Assert.True(application.UpdateWatchList());

            application.RemoveMonitoringExpression(speed);
            Assert.True(application.UpdateWatchList());
            Assert.False(application.UpdateWatchList());

            Assert.Empty(application.WatchList.Expressions);
            Assert.Equal(2, application.WatchList.Rebuilds);
        }
    }
}

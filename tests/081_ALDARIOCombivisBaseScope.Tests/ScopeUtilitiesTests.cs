using System.Collections.Generic;
using System.Linq;
using ALDARIO.Combivis.Base.Scope;
using ALDARIO.ParameterModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ALDARIO.Combivis.Base.Scope.Tests
{
    /// <summary>The scope factory of this test, under the guid ScopeUtilities asks for: keeps scopes by name.</summary>
    [TypeGuid("{AE2A1041-5C0B-4E1E-AFE6-3137D6145888}")]
    public class TestScopeFactory : IScopeFactory
    {
        readonly Dictionary<string, TestScope> _scopes = new Dictionary<string, TestScope>();

        public IScopeObject GetOrCreateScopeObject(string name)
        {
            TestScope scope;
            if (!_scopes.TryGetValue(name, out scope))
                _scopes.Add(name, scope = new TestScope());
            return scope;
        }

        public IScopeChannel CreateScopeChannel(short channelId, IKEBDeviceParameter deviceParameter, double minValue, double maxValue)
        {
            return new TestChannel { ID = channelId, Parameter = deviceParameter, MinValue = minValue, MaxValue = maxValue };
        }

        public IScopeObject GetRunningScope() => _scopes.Values.FirstOrDefault(s => s.IsRunning());
    }

    public class TestScope : IScopeObject
    {
        bool _running;
        public IMetaObject MetaObject { get; set; }
        public bool IsRunning() => _running;
        public void StartScope() => _running = true;
        public void StopScope() => _running = false;
        public IEnumerable<IScopeChannel> GetChannels() => new IScopeChannel[0];
        public bool AddChannel(IScopeChannel channelToAdd) => false;
        public bool RemoveChannel(short channelId) => false;
        public void SetChannel(IScopeChannel channel) { }
        public void ClearChannels() { }
    }

    public class TestChannel : IScopeChannel
    {
        public short ID { get; set; }
        public IKEBDeviceParameter Parameter { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }

    public class ScopeUtilitiesTests
    {
        [Fact]
        public void ForwardsToTheScopeFactoryOfTheComponentManager()
        {
            IScopeObject scope = ScopeUtilities.GetOrCreateScopeObject("Trace1");
            Assert.Same(scope, ScopeUtilities.GetOrCreateScopeObject("Trace1"));
            Assert.Null(ScopeUtilities.GetRunningScope());

            scope.StartScope();
            IScopeChannel channel = ScopeUtilities.CreateScopeChannel(3, null, -10, 10);

            Assert.Same(scope, ScopeUtilities.GetRunningScope());
            Assert.Equal(3, channel.ID);
            Assert.Equal(10, channel.MaxValue);
        }
    }
}

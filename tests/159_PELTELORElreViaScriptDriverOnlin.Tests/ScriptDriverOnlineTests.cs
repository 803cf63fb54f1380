using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

namespace PELTELOR.ElreVia.ScriptDriverOnline.Tests
{
    /// <summary>The "online" script object as the script executor gets it from the driver the host creates by guid.</summary>
    public class ScriptDriverOnlineTests
    {
        class Engine : IScriptEngine
        {
            public object PrepareType(Type type) => type;
            public IDictionary<object, object> CreatePythonDictionary() => new Dictionary<object, object>();
            public IList<object> CreatePythonTuple(params object[] items) => items;
            public IList<object> CreatePythonTuple(IEnumerable<object> items) => new List<object>(items);
        }

        class Executor : IScriptExecutor
        {
            internal readonly Dictionary<string, object> Objects = new Dictionary<string, object>();
            public IScriptEngine Engine { get; } = new Engine();
            public void ProvideObjectForScript(string stName, object obj) => Objects.Add(stName, obj);
            public event EventHandler<ScriptExecutionEventArgs> Executing;
            public event EventHandler<ScriptExecutionEventArgs> Executed;
            internal void Run(Action script)
            {
                var args = new ScriptExecutionEventArgs();
                Executing?.Invoke(this, args);
                script();
                Executed?.Invoke(this, args);
            }
        }

        class DeviceRequest : IProvideDeviceCredentialsArgs
        {
            public CredentialsType SupportedCredentialTypes => CredentialsType.Device;
            public UserPasswordCredentials Credentials { get; set; }
            public int DeviceObjectProjectHandle { get; set; }
            public Guid DeviceObjectGuid { get; set; }
        }

        [Fact]
        public void ScriptsGetTheOnlineObjectWhoseCredentialsAnswerTheOnlineLayerWhileTheyRun()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var driver = (IScriptDriver)ComponentManager.Singleton.CreateInstance(new Guid("{B8D22C12-7B43-4000-93D7-761F8120189F}"));
            var executor = new Executor();
            driver.OnDriverLoad(executor);
            var online = (ITemporaryLoginCredentialsContext)executor.Objects["online"];
            Assert.Same(typeof(OnlineChangeOption), executor.Objects["OnlineChangeOption"]);
            var onlineManager = (StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();

            var request = new DeviceRequest { DeviceObjectGuid = Guid.NewGuid() };
            executor.Run(() =>
            {
                ((IScriptOnline5)online).set_default_credentials("operator", "secret");
                Assert.Contains(online, onlineManager.TemporaryLoginCredentialsContexts);
                Assert.True(online.QueryForCredentials(this, request));
            });

            Assert.Equal("operator", request.Credentials.Username);
            Assert.Equal("secret", request.Credentials.Password);
            Assert.DoesNotContain(online, onlineManager.TemporaryLoginCredentialsContexts);
        }
    }
}

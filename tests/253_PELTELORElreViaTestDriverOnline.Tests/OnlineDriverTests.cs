using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace TestDriverOnline.Tests
{
    public class OnlineDriverTests
    {
        class Device : IDeviceObject
        {
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; set; }
            public IDeviceInfo DeviceInfo { get; set; }
            public IConnectorCollection Connectors { get; set; }
            public IParameterSet DeviceParameterSet { get; set; }
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
        }

        /// <summary>
        /// The host's download command (login with download or online change), as a controller of the test answers it:
        /// records its arguments and the credentials the online layer would offer the controller, then logs the
        /// application in.
        /// </summary>
        [TypeGuid("{FE09B175-5F71-413a-B5ED-253520184B64}")]
        public class DownloadCommand : ICommand
        {
            internal static string[] s_lastArguments;
            internal static UserPasswordCredentials s_lastCredentials;
            internal static OnlineApplication s_application;

            public Guid Category => Guid.Empty;
            public string Name => "Login";
            public string Description => "Login";
            public string ToolTipText => "Login";
            public Icon SmallIcon => null;
            public Icon LargeIcon => null;
            public string[] BatchCommand => new[] { "online", "multipledownload" };
            public string[] CreateBatchArguments() => new string[0];
            public void AddedToUI() { }
            public void RemovedFromUI() { }

            public void ExecuteBatch(string[] arguments)
            {
                s_lastArguments = arguments;
                var onlineMgr = (StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
                var args = new CredentialsArgs();
                ITemporaryLoginCredentialsContext context = onlineMgr.TemporaryLoginCredentialsContexts.FirstOrDefault();
                s_lastCredentials = context != null && context.QueryForCredentials(this, args) ? args.Credentials : null;
                onlineMgr.AttachApplication(s_application);
            }

            class CredentialsArgs : IProvideCredentialsArgs
            {
                public CredentialsType SupportedCredentialTypes => default(CredentialsType);
                public UserPasswordCredentials Credentials { get; set; }
            }
        }

        static readonly Lazy<int> s_project = new Lazy<int>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
        });

        /// <summary>Host started; the primary project gets a device "PLC" with an application "App", made the active one.</summary>
        static OnlineApplication ActiveApplication()
        {
            int nProject = s_project.Value;
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid gdDevice = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new Device(), "PLC", -1);
            Guid gdApp = objectMgr.AddObject(nProject, gdDevice, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = gdApp;
            return new OnlineApplication(gdApp, gdDevice, null);
        }

        static ITestRunner2 Runner()
        {
            _ = s_project.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.Online");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.Online", stVerb);

        [Fact]
        public void LoginDownloadsWithTheTemporaryUserAndStartsThenLogoutLogsOut()
        {
            OnlineApplication app = ActiveApplication();
            DownloadCommand.s_application = app;
            var args = new TestCaseArguments(new TestCaseArgument("user", "tester"));

            Runner().Execute(Step("Login").Set("OnlineChange", "Try").Set("ApplicationState", "Start").Set("DeleteUnknownApps", "true")
                .Set("LoginUsername", "{user}").Set("LoginPassword", "secret").Set("AllowReinitPersVars", "false"), args, args, null);

            Assert.Equal(new[] { "PLC.App", "online-change=try", "stay-logged-in", "throw-if-aborted", "omit-result-dialog", "delete-old-apps" },
                DownloadCommand.s_lastArguments);
            Assert.Equal("tester", DownloadCommand.s_lastCredentials.Username);
            Assert.Equal("secret", DownloadCommand.s_lastCredentials.Password);
            Assert.Empty(((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).TemporaryLoginCredentialsContexts);
            Assert.Equal(ApplicationState.Run, app.ApplicationState);

            Runner().Execute(Step("Logout").Set("FailIfNotLoggedIn", "true"), args, args, null);
            Assert.False(app.IsLoggedIn);
            Assert.Throws<TestFailedException>(() => Runner().Execute(Step("Logout").Set("FailIfNotLoggedIn", "true"), args, args, null));
        }

        [Fact]
        public void StopActiveApplicationStopsTheRunningApplication()
        {
            OnlineApplication app = ActiveApplication();
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(app);
            app.Start();
            var args = new TestCaseArguments();

            Runner().Execute(Step("StopActiveApplication"), args, args, null);

            Assert.Equal(ApplicationState.Stop, app.ApplicationState);
        }

        [Fact]
        public void LoginPageStoresTheStartItShowsWhenOnlineChangeIsNoLongerForced()
        {
            TestAction step = Step("Login").Set("OnlineChange", "Force").Set("ApplicationState", "Keep");
            var page = Assert.Single(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(step));
            page.Reload();
            ((System.Windows.Forms.RadioButton)page.Control.Controls.Find("_onlineChangeTryOnlineChangeRadioButton", true).Single()).Checked = true;

            page.SaveAndValidate(out _, out _);

            Assert.Equal("Try", step.Configuration["OnlineChange"].Value);
            Assert.Equal("Start", step.Configuration["ApplicationState"].Value);
        }

        // Fix: the pages' layouts (.resx) were empty; the pages of a step (the runner is the driver's configurator) show
        // every control with its text inside the page and over no other.
        [Theory]
        [InlineData("Login")]
        [InlineData("Logout")]
        [InlineData("CheckApplicationState")]
        [InlineData("ResetApplication")]
        [InlineData("RemoveAppsOnDevice")]
        [InlineData("StartActiveApplication")]
        public void ThePagesOfAStepShowEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            var problems = new List<string>();
            foreach (var page in ((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step(stVerb)))
            {
                page.Reload();
                using (var form = new System.Windows.Forms.Form { ClientSize = page.Control.Size })
                {
                    form.Controls.Add(page.Control);
                    form.Show();
                    CheckLayout(page.Control, problems);
                }
            }
            Assert.Empty(problems);
        }

        internal static void CheckLayout(System.Windows.Forms.Control parent, List<string> problems)
        {
            // The error provider's icon windows are no controls of the page.
            var controls = parent.Controls.Cast<System.Windows.Forms.Control>().Where(c => c.GetType().IsPublic).ToList();
            foreach (var c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is System.Windows.Forms.ButtonBase || c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.Label) && c.Text == "")
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.Panel || c is System.Windows.Forms.UserControl)
                    CheckLayout(c, problems);
            }
        }
    }
}

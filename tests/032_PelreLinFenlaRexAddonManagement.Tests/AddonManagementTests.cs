using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AddonManagement.UserManagerAddon;
using Xunit;

namespace PelreLin.FenlaRex.AddonManagement.Tests
{
    public class AddonManagementTests
    {
        class Note : IObject { public IMetaObject MetaObject { get; set; } }

        static readonly Guid GUID_ACCESSOR = new Guid("{51FAF3CE-3187-46F0-8B87-79515D3EA303}");
        static readonly Guid GUID_SIGNIN = new Guid("{0285A102-77A4-40EC-9FA1-E2D34B1FF83C}");
        static readonly Guid GUID_ACCOUNT = new Guid("{CBEF6D2E-AB43-46D0-AE0D-4113D9888383}");
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        [Fact]
        public void HubImportsTheUserManagementAddOn_AndTheAccessorHandsOutTheModel()
        {
            Host.Start();

            IUserManagementModel model = ComponentManager.Singleton.CreateInstance<IUserManagementAccessor>(GUID_ACCESSOR).GetInstance();
            model.Login();

            Assert.True(UserManagementAddOn.Imported.IsLogin);
            Assert.Same(UserManagementAddOn.Imported.CurrentUser, model.CurrentUser);
            model.Logout();
        }

        [Fact]
        public void SignInCommand_SignsIn_AndTheAccountMenuSignsOut()
        {
            Host.Start();
            var signIn = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_SIGNIN);
            var account = ComponentManager.Singleton.CreateInstance<IListCommand4>(GUID_ACCOUNT);

            signIn.ExecuteBatch(signIn.CreateBatchArguments());

            Assert.True(account.IsVisible(false));
            Assert.Equal(new[] { "ada@example.org", "Sign out" }, account.Subcommands);
            Assert.Equal("Signed in as Ada", account.ToolTipText);

            account.ExecuteBatch(account.CreateBatchArguments(1));

            Assert.False(UserManagementAddOn.Imported.IsLogin);
            Assert.False(account.IsVisible(false));
        }

        [Fact]
        public void ViewCalleTia_OpensTheToolBoxAddOnsView_AndObjectChangesReachTheAddOn()
        {
            Host.Start();
            IEngine engine = SystemInstances.Engine;
            engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);

            engine.CommandManager.GetBatchCommand(new[] { "view", "calletia" }).ExecuteBatch(new string[0]);

            Assert.Same(ToolBoxAddOn.Imported.View, engine.Frame.ActiveView);

            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int before = ToolBoxAddOn.Imported.ObjectsModified;
            IProject project = engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "calletia.project"), true);
            objectManager.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Note(), "Note", -1);
            Assert.Equal(before + 1, ToolBoxAddOn.Imported.ObjectsModified);
        }
    }
}

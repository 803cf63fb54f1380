using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AddonManagement.UserManagerAddon;
using Xunit;

namespace PelreLin.FenlaRex.UserManagement.Addon.Tests
{
    /// <summary>The Account commands of 032 as the program runs them, over the add-on of 070 that 032's hub imports.</summary>
    public class UserManagementAddonTests
    {
        static readonly Guid GUID_ACCESSOR = new Guid("{51FAF3CE-3187-46F0-8B87-79515D3EA303}");
        static readonly Guid GUID_SIGNIN = new Guid("{0285A102-77A4-40EC-9FA1-E2D34B1FF83C}");
        static readonly Guid GUID_ACCOUNT = new Guid("{CBEF6D2E-AB43-46D0-AE0D-4113D9888383}");
        static readonly Guid GUID_RATE = new Guid("{D40E64E4-0BA5-4934-901E-98CF015C55FA}");

        /// <summary>Starts the host once, with 070's assembly in the add-on folder beside the program.</summary>
        static UserManagementAddonTests()
        {
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "AddOns");
            Directory.CreateDirectory(folder);
            string addOn = typeof(UserManagementAddon).Assembly.Location;
            File.Copy(addOn, Path.Combine(folder, Path.GetFileName(addOn)), true);
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        /// <summary>Runs the command; the caption of the message box it shows (closed at once), or null.</summary>
        static string MessageBoxShownBy(ICommand command)
        {
            string caption = null;
            using (var closer = new Timer { Interval = 200 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        caption = form.Text;
                        form.Close();
                        break;
                    }
                };
                closer.Start();
                command.ExecuteBatch(command.CreateBatchArguments());
            }
            return caption;
        }

        [Fact]
        public void SignIn_IsRefusedAndReported_AndTheStatusSaysSignedOut()
        {
            var signIn = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_SIGNIN);
            var account = ComponentManager.Singleton.CreateInstance<IListCommand4>(GUID_ACCOUNT);

            Assert.Equal("Sign in", MessageBoxShownBy(signIn));

            IUserManagementModel model = ComponentManager.Singleton.CreateInstance<IUserManagementAccessor>(GUID_ACCESSOR).GetInstance();
            Assert.False(model.IsLogin);
            Assert.Null(model.CurrentUser);
            Assert.False(account.IsVisible(false));
            Assert.Empty(account.Subcommands);
        }

        [Fact]
        public void Rating_WithoutASignedInUser_IsReportedAsFailed()
        {
            var rate = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_RATE);

            Assert.Equal("DIADesigner-AX", MessageBoxShownBy(rate));
        }
    }
}

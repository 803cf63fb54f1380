using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UserManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALDARIO.Combivis.Base.Customizing.Tests
{
    public class CustomizingTests
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_JalroDex = new Guid("{F2521D05-5DCC-41BD-B151-D08803110EC2}");

        // A blank 16x16 icon: the customisation provider loads the product icon "COMBIVIS 6.ico" from the
        // program folder (here the test runner's), which an installation brings along.
        const string BLANK_ICON = "AAABAAEAEBAAAAEAIABoBAAAFgAAACgAAAAQAAAAIAAAAAEAIAAAAAAAQAQAAAAAAAAAAAAAAAAAAAAAAACAgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/gICA/4CAgP+AgID/AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA==";

        static void Start()
        {
            string icon = System.IO.Path.Combine(Application.StartupPath, "COMBIVIS 6.ico");
            if (!System.IO.File.Exists(icon))
                System.IO.File.WriteAllBytes(icon, Convert.FromBase64String(BLANK_ICON));
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        // Job: OEM customisation provider (product name with the registration wording, forced option values).
        [Fact]
        public void Customization_NamesTheUnregisteredProductAndForcesTheClassicComPage()
        {
            Start();
            var provider = ComponentManager.Singleton.CreateInstance<IOEMCustomizationProvider>(GUID_JalroDex);

            Assert.Equal("ALDARIO COMBIVIS 6 - unregistered demo", provider.GetValue(null, "ProductName"));
            Assert.Equal(true, provider.GetValue("OptionStorage", "<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/UseClassicComPageMode"));
            Assert.Equal("3.5.9.70", provider.GetValue("LanguageModelManager", "MapVersion:3.5.9.70"));
        }

        // Job: about dialog (registered by the customisation provider).
        [Fact]
        public void AboutDialog_ShowsVersionProfileAndRegistration()
        {
            Start();
            var provider = ComponentManager.Singleton.CreateInstance<IOEMCustomizationProvider>(GUID_JalroDex);
            var dialog = (Form)provider.GetValue(null, "AboutDialog");
            dialog.Show();
            try
            {
                Func<string, string> text = name => dialog.Controls.Find(name, true).Single().Text;
                Assert.Equal(ALDARIOUtilities.Common.VersionDisplayString, text("labelVersion"));
                Assert.Equal(ComponentManager.Singleton.ActiveProfileName, text("labelProfile"));
                Assert.Equal("Registration:", text("labelLicenseOrRegistrationHeader"));
                Assert.Equal("unregistered demo", text("labelLicenseOrRegistration"));
                Assert.DoesNotContain("<year>", text("labelCopyright"));
            }
            finally
            {
                dialog.Close();
            }
        }

        class StatusField : IOwnerDrawnStatusField
        {
            public int Width => 20;
            public ICommand DoubleClickCommand => null;
            public Color BackColor => Color.White;
            public Color ForeColor => Color.Black;
            public bool Visible => true;
            public bool NeedsRedraw => true;
            public void Draw(Graphics g, Rectangle rect) { }
        }

        // Job: the security-screen status field is shown only in the studio profile.
        [Fact]
        public void SecurityScreenStatusField_IsHiddenOutsideTheStudioProfile()
        {
            Start();
            var field = ComponentManager.Singleton.CreateInstance<ICustomizedOwnerDrawnStatusField>(new Guid("{919B4625-5E38-41A8-9371-60B05048B6A7}"));

            Assert.False(ALDARIOUtilities.Common.StudioProfileEnabled);
            Assert.Equal(new Guid("{73c99f4c-2602-4fed-8c77-56e104f2553d}"), field.OriginalStatusFieldGuid);
            Assert.False(field.IsVisible(new StatusField()));
            Assert.False(field.NeedsRedraw(new StatusField()));
            Assert.Equal(20, field.GetWidth(new StatusField()));
        }

        // Job: device categories of the device catalogue (HSP5 masters and slaves below the HSP5 devices, below the fieldbuses).
        [Fact]
        public void DeviceCategories_NestTheHsp5CategoriesBelowTheFieldbusCategory()
        {
            Start();
            Func<string, IDeviceCategory> category = guid => ComponentManager.Singleton.CreateInstance<IDeviceCategory>(new Guid(guid));
            IDeviceCategory devices = category("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}");
            IDeviceCategory masters = category("{EE9839F5-EF60-49C3-90F0-10F43302901C}");

            Assert.Equal(new Guid("{8c798324-0957-4afd-8dd6-8d2d0752322d}"), devices.ParentDeviceCategory);
            Assert.Equal(new Guid("{03D5E7F1-8A90-4AFA-9826-18DCEF1BB50B}"), masters.ParentDeviceCategory);
            Assert.Equal("HSP5 Master", masters.Name);
            Assert.Equal(10100004, masters.Category);
        }

        // Job: permission checker factory (one editable permission, denied by default, not set: inherited).
        [Fact]
        public void PermissionChecker_DeniesByDefaultAndInheritsWhatWasNotSet()
        {
            Start();
            var factory = ComponentManager.Singleton.CreateInstance<IPermissionCheckerFactory>(new Guid("{58C0F9A1-F401-40FF-AFAE-9B88C9D1B159}"));
            IPermissionChecker checker = factory.Create();
            IPermission permission = checker.GetAllPermissions().Single();

            Assert.True(permission.Editable);
            Assert.Same(permission, checker.GetPermission(permission.Id));
            Assert.Null(checker.GetPermission(Guid.NewGuid()));
            Assert.Equal(PermissionState.Denied, checker.GetPermissionState(Guid.NewGuid(), permission.Id, true));
            Assert.Equal(PermissionState.Inherited, checker.GetPermissionState(Guid.NewGuid(), permission.Id, false));
        }

        // Job: the empty second toolbar is hidden once the user interface is ready.
        [Fact]
        public void SecondToolBar_IsHiddenWhenEmptyOnceTheUIIsReady()
        {
            Start();
            IFrame frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            SystemInstances.Engine.Frame = frame;
            var toolbar = new ToolStrip { Name = "_SecondToolBar" };
            frame.Form.Controls.Add(toolbar);
            try
            {
                frame.Form.Show();
                Application.DoEvents();

                Assert.False(toolbar.Visible);
            }
            finally
            {
                frame.Form.Close();
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}

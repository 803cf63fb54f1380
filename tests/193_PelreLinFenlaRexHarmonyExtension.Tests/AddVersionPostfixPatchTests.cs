using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Frame;
using PelreLin.FenlaRex.HarmonyExtension.MainformCaptionPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class AddVersionPostfixPatchTests
    {
        [Fact]
        public void MainFormCaption_EndsWithTheBrandingProductVersion()
        {
            PatchHub.Raise(EventId.AllSystemInstancesAvailable);
            object version = ComponentManager.Singleton.CreateInstance<IOEMCustomizationProvider>(new Guid("{F73FC96C-BE09-4316-8999-20651E5B491F}"))
                .GetValue(null, "ProductVersion");

            using (var form = new MainForm())
            {
                form.AdaptCaption();

                Assert.Equal(Application.ProductName + version, form.Text);
            }
        }
    }
}

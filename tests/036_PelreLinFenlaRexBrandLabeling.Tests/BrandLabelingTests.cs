using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FenlaRex.BrandLabeling.Tests
{
    public class BrandLabelingTests
    {
        static IOEMCustomization Customization()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            return ((IEngine3)SystemInstances.Engine).OEMCustomization;
        }

        [Fact]
        public void Branding_IsSuppliedThroughTheHostCustomization()
        {
            IOEMCustomization oem = Customization();

            Assert.Equal("DranoVel", oem.GetStringValue(null, "ProductName"));
            Assert.Equal(32, ((Icon)oem.GetValue(null, "Icon")).Width);
            Assert.Equal(true, oem.GetValue("ProjectInspection", "DisableProjectInspection"));
            Assert.False(oem.HasValue("OnlineHelp", "Other"));
        }

        [Fact]
        public void AboutDialog_ShowsTitleAndVersion_AndCloses()
        {
            using (var dialog = (Form)Customization().GetValue(null, "AboutDialog"))
            {
                dialog.Show();
                Control[] all = dialog.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).ToArray();

                Assert.Equal("About", dialog.Text);
                Assert.Equal("Version V" + dialog.GetType().Assembly.GetName().Version.ToString(3), all.Single(c => c.Name == "label_version").Text);
                Assert.Equal("https://example.com/", all.Single(c => c.Name == "link_official_website").Text);
                ((Button)all.Single(c => c.Name == "button_close")).PerformClick();
                Assert.False(dialog.Visible);
            }
        }
    }
}

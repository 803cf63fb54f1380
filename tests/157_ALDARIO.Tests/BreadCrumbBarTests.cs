using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Controls.BreadCrumbBar;
using ALDARIO.Combivis.Controls.ExtensionMethods;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    public class BreadCrumbBarTests
    {
        [Fact]
        public void ShowsTheCrumbsWithSeparatorsAtTheOffsetAndReportsTheClickedOne()
        {
            using (var bar = new BreadCrumbBar { BreadCrumbItemsOffset = 1 })
            {
                bar.Items.Add(new ToolStripLabel("Path:"));
                var device = new BreadCrumb { Name = "Device", EnableLink = true };
                bar.BreadCrumbs.Add(new BreadCrumb { Name = "Project", EnableLink = true });
                bar.BreadCrumbs.Add(device);
                bar.BreadCrumbs.Add(new BreadCrumb { Name = "Parameters", Active = true });
                BreadCrumb clicked = null;
                bar.BreadCrumbLinkClicked += (sender, e) => clicked = e.BreadCrumb;

                Assert.Equal(new[] { "Path:", "Project", "->", "Device", "->", "Parameters" }, bar.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.True(bar.Items[5].Font.Bold);
                Assert.False(bar.Items[5].Enabled);

                device.Name = "Drive";
                ((ToolStripButton)bar.Items[3]).PerformClick();

                Assert.Equal("Drive", bar.Items[3].Text);
                Assert.Same(device, clicked);
            }
        }

        [Fact]
        public void ACrumbTakenAwayByClearingNoLongerReachesTheBar()
        {
            using (var bar = new BreadCrumbBar())
            {
                var device = new BreadCrumb { Name = "Device", EnableLink = true };
                bar.BreadCrumbs.Add(device);
                bar.BreadCrumbs.Clear();
                bar.BreadCrumbs.Add(new BreadCrumb { Name = "Project", EnableLink = true });

                device.Name = "Drive";

                Assert.Equal(new[] { "Project" }, bar.Items.Cast<ToolStripItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void AnAdditionalFontStyleKeepsTheStylesTheFontHas()
        {
            using (var italic = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Italic))
            using (var bold = italic.GetBoldFont())
            {
                Assert.Equal(FontStyle.Bold | FontStyle.Italic, bold.Style);
            }
        }
    }
}

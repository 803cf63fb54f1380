using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;
using Xunit;

namespace Redundancy.Editor.Tests
{
    /// <summary>The redundancy settings tabs of the editor (given its object and reloaded, as the host opens it) as the user works them.</summary>
    public class SettingsFieldTests
    {
        static T Find<T>(Control parent, string stName) where T : Control => (T)parent.Controls.Find(stName, true).Single();

        /// <summary>Visualization > Enable TLS > Generate > Ok: with no controller to reach, the certificate code's own message.</summary>
        [Fact]
        public void VisualizationTab_GenerateOk_ReportsTheCertificateCodesMessage()
        {
            using (var host = new Host(bControllers: false))
            using (var form = new Form())
            {
                var editor = new RedundancyEditor { Dock = DockStyle.Fill };
                editor.SetObject(host.Project, host.RedundancyObject);
                editor.Reload();
                form.Controls.Add(editor);
                form.Show();
                Control tab = Find<Control>(editor, "VisuRedundSettingsTabGeneral");
                for (Control c = tab; c != editor; c = c.Parent)
                    (c.Parent as TabControl)?.SelectTab((TabPage)c);
                Find<CheckBox>(tab, "_chkEnaVisuRedund").Checked = true;
                Find<CheckBox>(tab, "_chkEnaTLS").Checked = true;
                EventHandler ok = (s, e) => Application.OpenForms.OfType<CreateCertificatesDialog>().FirstOrDefault()?.AcceptButton.PerformClick();
                Application.Idle += ok;
                try
                {
                    Find<Button>(tab, "_btnGenerate").PerformClick();
                }
                finally
                {
                    Application.Idle -= ok;
                }

                Assert.Equal(new[] { $"Error: Could not connect to PLC 1.{Environment.NewLine}No controller is reachable for device {host.Plc1:B}." }, Host.Messages.All);
            }
        }

        /// <summary>An address typed into the IP tab's PLC 1 field is stored, and shown again by the reloaded editor.</summary>
        [Fact]
        public void IpTab_AddressTypedIntoPlc1_IsStored_AndShownAgainAfterReload()
        {
            using (var host = new Host(bControllers: false))
            using (var editor = new RedundancyEditor())
            {
                editor.SetObject(host.Project, host.RedundancyObject);
                editor.Reload();
                Func<TextBox> plc1 = () => Find<Control>(editor, "_ipAddressPlc1FirstLinkControl").Controls.OfType<TextBox>().Single();

                plc1().Text = "192.0.2.17";
                Assert.Equal("192.0.2.17", host.Redundancy.Settings.IpAddressPlc1FirstLink);
                plc1().Text = "192.0.2.";
                Assert.Equal("192.0.2.17", host.Redundancy.Settings.IpAddressPlc1FirstLink);

                editor.Reload();
                Assert.Equal("192.0.2.17", plc1().Text);
            }
        }
    }
}

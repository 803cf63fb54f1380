/*
 * Adds a WPF ScannerConfigControl, hosted in an ElementHost, into the WinForms layout of a
 * device's editor page. It injects only when the page has the expected shape and has not been
 * injected before, so repeated calls leave a single copy.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Diagnostics.CodeAnalysis;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.EIPScanner;

namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.EIPScannerPageInjecter
{
    internal static class EIPScannerPageInjecter
    {
        public static void Inject(IEditorPage scannerPage, IDeviceObject devObj, IConnector connector)
        {
            if (devObj == null)
            {
                APEnvironment.LogWrapper.Error(nameof(EIPScannerPageInjecter), "devObj is null");
                return;
            }

            var userControl = scannerPage as UserControl;
            if (userControl?.Controls?.Count != 1)
            {
                return;
            }
            var item = userControl.Controls[0];

            // The host's name marks an earlier injection, and the recursive search makes a later
            // call return without adding another.
            if (item.Controls.Find("customized scanner control", true).Length != 0)
            {
                return;
            }
            var panel = item.Controls.Find("panel1", true)[0];
            // Proceeds only when panel1 holds exactly three controls and the second and third are
            // hidden.
            if (panel.Controls.Count != 3 || panel.Controls[1].Visible || panel.Controls[2].Visible)
            {
                return;
            }

            var eip = new ElementHost()
            {
                Name = "customized scanner control",
                Child = new ScannerConfigControl(devObj, scannerPage),
                AutoSize = true
            };
            panel.Controls.Add(eip);
            // The control is placed at (5, 60) inside panel1.
            eip.Location = new System.Drawing.Point(5, 60);
        }
    }
}

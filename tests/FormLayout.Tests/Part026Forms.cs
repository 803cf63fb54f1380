using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>026's PROFINET pages and controls: a port's link (the redundancy and device options pages put one per port
        /// into their flow panel), the system redundancy page, the device options page, the identification page (all its
        /// groups shown, as before an editor hides some), the IP parameters and a device's parameters page.</summary>
        static IEnumerable<Func<Control>> Forms026()
        {
            yield return () => new PELTELOR.ElreVia.ProfinetIO.ConfigControls.PortConfigControl();
            yield return () => new PELTELOR.ElreVia.ProfinetIO.ConfigControls.RedundancyConfigControl();
            yield return () => new PELTELOR.ElreVia.ProfinetIO.ConfigControls.SlaveOptionsConfigControl();
            yield return () => new PELTELOR.ElreVia.ProfinetIO.PNIODeviceIdentificationPage();
            yield return () => new PELTELOR.ElreVia.ProfinetIO.ConfigControls.IPParameterControl();
            yield return () => new PELTELOR.ElreVia.ProfinetIO.PNIOSlaveParametersPage();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LicenseManager;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.LicenseManagement;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>The licence wizard on a dongle of the workstation, as the licence manager dialog opens it, once showing each of its
        /// pages (the page is chosen once the wizard has shown its first one).</summary>
        static IEnumerable<Func<Control>> Forms152()
        {
            for (int i = 0; i < 6; i++)
            {
                int nPage = i;
                yield return () =>
                {
                    var wizard = new UpdateLicensesWizardDialog();
                    wizard.Initialize(new PELTELOR.ElreVia.LicenseManagement.ILicenseInfo[0], new WorkstationLicenseContainer(new CodeMeterDongleInfo("3-1234567", "Dongle", true) { ID = "42" }),
                        "https://localhost/licences", new uint[0], new Workstation());
                    wizard.Shown += (s, e) => wizard.Controls.OfType<WizardControl>().Single().SelectedIndex = nPage;
                    return wizard;
                };
            }
        }

        class Workstation : ILicenseContext
        {
            public LicenseTarget Target => LicenseTarget.Workstation;
            public LicenseContainer Container => LicenseContainer.Workstation;
        }
    }
}

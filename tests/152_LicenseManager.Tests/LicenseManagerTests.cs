using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicenseManager.Tests
{
    /// <summary>The licence manager's jobs, as the host runs them; the licensing stand-in refuses each at its licence check.</summary>
    public class LicenseManagerTests
    {
        static readonly Guid GUID_WORKSTATION_PROVIDER = new Guid("{2D86593E-5F3B-4291-B3DD-AC726AAED6B6}");
        readonly List<string> _errors = new List<string>();

        public LicenseManagerTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(new Messages(_errors));
        }

        static ILicenseContext Workstation => new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.Workstation, null);

        /// <summary>A dongle the test names (the machine has none: the licensing finds no container of this serial number).</summary>
        static WorkstationLicenseContainer Dongle => new WorkstationLicenseContainer(new CodeMeterDongleInfo("3-1234567", "Test dongle", true) { ID = "42" });

        [Fact]
        public void LicenseManagerDialog_ListsNoContainer_AndOffersNoLicenceAction()
        {
            using (var dialog = new LicenseManagerDialog())
            {
                dialog.Initialize(Workstation);
                dialog.Show();
                var containers = (ComboBox)dialog.Controls.Find("_dongleComboBox", true).Single();
                Assert.Equal(new[] { "No licence container found" }, containers.Items.Cast<object>().Select(i => i.ToString()));
                Assert.False(dialog.Controls.Find("_blinkButton", true).Single().Enabled);
                Assert.False(dialog.Controls.Find("_updateLicensesButton", true).Single().Enabled);
                Assert.False(dialog.Controls.Find("_additionalFunctionsButton", true).Single().Enabled);
            }
        }

        [Fact]
        public void LicenseManagerDialog_WithoutAProviderForTheTarget_Throws()
        {
            var device = new LicenseManagementContext(LicenseTarget.Device, LicenseContainer.Soft, null);
            Assert.Throws<ApplicationException>(() => new LicenseManagerDialog().Initialize(device));
        }

        [Fact]
        public void UpdateWizard_ActivatingATicket_IsRefusedByTheLicensing()
        {
            using (var wizard = new UpdateLicensesWizardDialog())
            {
                wizard.Initialize(new ILicenseInfo[0], Dongle, "https://localhost/licences", null, Workstation);
                wizard.Show();
                Next(wizard); // "activate licences" is chosen on the first page
                wizard.Controls.Find("_ticketIdTextBox", true).Single().Text = "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE";
                Next(wizard);
                Assert.Contains(_errors, e => e.Contains("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE") && e.Contains("no licensing"));
            }
        }

        [Fact]
        public void UpdateWizard_AMalformedTicketId_IsRejectedBeforeTheLicensingIsAsked()
        {
            using (var wizard = new UpdateLicensesWizardDialog())
            {
                wizard.Initialize(new ILicenseInfo[0], Dongle, "https://localhost/licences", null, Workstation);
                wizard.Show();
                Next(wizard); // "activate licences" is chosen on the first page
                wizard.Controls.Find("_ticketIdTextBox", true).Single().Text = "AAAAA-BBBBB";
                Next(wizard);
                Assert.Equal(new[] { LicenseManager.Properties.Resources.InvalidTicketId }, _errors);
            }
        }

        [Fact]
        public void WorkstationLicenseProvider_FindsNoContainer_AndReadsNoLicenceOfAContainer()
        {
            var provider = ComponentManager.Singleton.CreateInstance<ILicenseProvider>(GUID_WORKSTATION_PROVIDER);
            Assert.True(provider.AcceptsTarget(Workstation));
            Assert.False(provider.AcceptsTarget(new LicenseManagementContext(LicenseTarget.Device, LicenseContainer.Soft, null)));
            Assert.Empty(provider.GetAllContainer(Workstation));

            Assert.Null(provider.GetAllLicenses(Workstation, Dongle));
            Assert.Contains(_errors, e => e.Contains("3-1234567") && e.Contains("not found"));
        }

        [Fact]
        public void BorrowManager_ReachesNoLicenceServer_SoNothingIsListedOrBorrowed()
        {
            var manager = new BorrowManager();
            Assert.Equal("Subsystem Access Failed.", Assert.Throws<Exception>(() => manager.ListAllLicenses(true, false, null)).Message);

            var server = new CmServer("localhost");
            var client = new CmContainer("Client", 3, 1234567, server, new Version(3, 0));
            var license = new CmLicense(new CmContainer("Server", 3, 7654321, server, new Version(3, 0)), 6000437, 1, 1, 1, CmLicenseBorrowType.BorrowServer);
            Assert.Equal(string.Format(Strings.ContainerNotFound, client), Assert.Throws<Exception>(() => manager.BorrowLicense(client, license, 86400)).Message);
        }

        [Fact]
        public void ReturningALicence_IsRefusedByTheLicensing()
        {
            Assert.Throws<ApplicationException>(() => Dongle.ReturnLicense("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE", 6000437, "https://localhost/licences", new[] { 1 }));
        }

        [Fact]
        public void LicenseActivationContexts_AreEqual_ByTicketFirmCodeUrlAndActivationId()
        {
            var a = new LicenseActivationContext("https://localhost/licences", "T", 1, null) { LicenseIds = new[] { 1 } };
            var b = new LicenseActivationContext("https://localhost/licences", "T", 1, "") { LicenseIds = new[] { 2 } };
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, new LicenseActivationContext("https://localhost/licences", "T", 2, ""));
        }

        static void Next(Form wizard)
        {
            ((Button)wizard.Controls.Find("Next", true).Single()).PerformClick();
        }

        class Messages : IMessageService
        {
            readonly List<string> _errors;
            public Messages(List<string> errors) { _errors = errors; }
            public void Error(string stMessage) { _errors.Add(stMessage); }
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => defaultResult;
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return defaultResult; }
        }
    }
}

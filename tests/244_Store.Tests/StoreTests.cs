using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Store;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.Store.Tests
{
    /// <summary>Records the messages; every prompt is answered with Cancel.</summary>
    class RecordingMessageService : IMessageService
    {
        public readonly List<string> Messages = new List<string>();
        public void Error(string stMessage) { Messages.Add("error: " + stMessage); }
        public void Warning(string stMessage) { Messages.Add("warning: " + stMessage); }
        public void Information(string stMessage) { Messages.Add("info: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Messages.Add("prompt: " + stMessage); return PromptResult.Cancel; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Prompt(stMessage, choice, defaultResult); }
    }

    /// <summary>The store as the program runs it: command in the main window's menu, view opened by the frame, dialogs and option page.</summary>
    public class StoreTests : IDisposable
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_STOREVIEW = new Guid("{AAECD93A-58FE-42E2-A645-87334610EA34}");

        readonly RecordingMessageService _messages = new RecordingMessageService();
        readonly string _folder = Path.Combine(Path.GetTempPath(), "StoreTests" + Guid.NewGuid().ToString("N"));

        public StoreTests()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(_messages);
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (SystemInstances.Engine.Frame != null)
            {
                SystemInstances.Engine.Frame.Form.Close();
                SystemInstances.Engine.Frame = null;
            }
            Directory.Delete(_folder, true);
        }

        static IFrame ShowFrame()
        {
            IFrame frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            SystemInstances.Engine.Frame = frame;
            frame.Form.Show();
            Application.DoEvents();
            return frame;
        }

        /// <summary>A package file as the package engine reads it, with the licence kind of the store's product.</summary>
        Uri MakePackage(string stName, string stLicense)
        {
            string stFile = Path.Combine(_folder, stName + Guid.NewGuid().ToString("N") + ".package");
            using (ZipArchive archive = ZipFile.Open(stFile, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("package.manifest").Open()))
            {
                writer.Write("<Package><General><Id>" + Guid.NewGuid().ToString("B") + "</Id><Version>1.2.0.0</Version><Name>" + stName
                    + "</Name><License>" + stLicense + "</License></General></Package>");
            }
            return new Uri(stFile);
        }

        static Control Find(Control parent, string stName)
        {
            return parent.Controls.Find(stName, true).Single();
        }

        class DownloadItem : IWBIDownloadItem
        {
            public string Url { get; set; }
        }

        [Fact]
        public void StoreCommand_InTheMainWindowMenu_OpensTheStoreView()
        {
            IFrame frame = ShowFrame();
            ToolStripMenuItem item = frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == "Store");

            item.PerformClick();

            Assert.IsType<StoreView>(frame.GetViews(GUID_STOREVIEW).Single());
            Assert.Empty(_messages.Messages);
        }

        [Fact]
        public void StoreView_OpensTheStoreHome_AndDownloadsPackagesStartedFromIt()
        {
            IFrame frame = ShowFrame();
            var view = (StoreView)frame.OpenView(GUID_STOREVIEW, null);
            Application.DoEvents();
            Uri package = MakePackage("Downloaded", "SCL");

            bool bBrowserDownloads = view.OnBeforeDownload(null, new DownloadItem { Url = package.AbsoluteUri });
            bool bBrowserDownloadsOther = view.OnBeforeDownload(null, new DownloadItem { Url = new Uri(Path.Combine(_folder, "readme.txt")).AbsoluteUri });

            Assert.Contains(view.Controls.Find("panel1", true).Single().Controls.Cast<Control>(), c => c.Text.StartsWith("https://shop.vendor.example/"));
            Assert.False(bBrowserDownloads);
            Assert.True(bBrowserDownloadsOther);
            string stDownloaded = Path.Combine(Path.GetTempPath(), "ElreViaStore", Path.GetFileName(package.LocalPath));
            Assert.Equal(File.ReadAllBytes(package.LocalPath), File.ReadAllBytes(stDownloaded));
            File.Delete(stDownloaded);
        }

        [Fact]
        public void InstallAndLicense_InstallsTheProduct_ButKeepsTheDialogOpenWhenTheRuntimeLicenceIsRefused()
        {
            Uri package = MakePackage("RuntimeProduct", "RL");
            var engine = ComponentManager.Singleton.GetSystemInstance<IPackageEngine9>();
            var dialog = new InstallAndLicenseDialog(new List<Product> { new Product("TICKET-1", "RuntimeProduct", package.AbsoluteUri) });
            dialog.Show();

            ((Button)Find(dialog, "_installButton")).PerformClick();

            Assert.Contains(engine.GetInstalledPackages(), p => p.Name == "RuntimeProduct");
            Assert.False(dialog.IsDisposed);
            dialog.Close();
        }

        [Fact]
        public void InstallAndLicense_AsksForADongle_ForADongleLicence()
        {
            Uri package = MakePackage("DongleProduct", "SCL");
            var dialog = new InstallAndLicenseDialog(new List<Product> { new Product("TICKET-2", "DongleProduct", package.AbsoluteUri) });
            dialog.Show();

            ((Button)Find(dialog, "_installButton")).PerformClick();

            Assert.Contains("prompt: " + "A dongle is needed to receive the licence. Connect a dongle and choose Retry.", _messages.Messages);
        }

        [Fact]
        public void OptionPage_KeepsTheAccountEncrypted_AndRefusesADifferentConfirmation()
        {
            MethodInfo save = typeof(OptionControl).GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic);
            var form = new Form();
            var page = new OptionControl();
            form.Controls.Add(page);
            form.Show();
            Find(page, "_loginTextbox").Text = "anna@example.com";
            Find(page, "_passwordTextbox").Text = "secret";
            Find(page, "_confirmPasswordTextfield").Text = "other";
            object[] args = { null };

            bool bRefused = !(bool)save.Invoke(page, args);
            string stRefusal = (string)args[0];
            Find(page, "_confirmPasswordTextfield").Text = "secret";
            bool bSaved = (bool)save.Invoke(page, args);
            form.Close();
            var reloaded = new OptionControl();
            var form2 = new Form();
            form2.Controls.Add(reloaded);
            form2.Show();

            Assert.True(bRefused);
            Assert.Equal("The password and its confirmation differ.", stRefusal);
            Assert.True(bSaved);
            IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{D98E5B05-EF4B-44FE-BF6A-B8C463973EC4}");
            Assert.NotEqual("secret", (string)key["{4E36A030-C345-46D7-BE11-7DED412A9ED5}"]);
            Assert.Equal("anna@example.com", Find(reloaded, "_loginTextbox").Text);
            form2.Close();
        }
    }
}

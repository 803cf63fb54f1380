using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ionic.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;
using PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch.Tests;

namespace PelreLin.FenlaRex.ParamBackupRestore.Tests
{
    public class ParamBackupRestoreTests
    {
        // The servo drive of the part's device matchings (ConfigData.json).
        const string VENDOR = "0x00000ABC";
        const string PRODUCT = "0x00001001";
        static readonly Guid OPTION_EDITOR = new Guid("{A92E442B-DCCC-4F02-B97D-C80C62A5498B}");
        static readonly Guid EXPORTABLE_OPTION = new Guid("{5EF0FEF7-C77B-4EBA-8972-CAC538BD12C4}");

        public ParamBackupRestoreTests()
        {
            Host.Start();
            Host.User.Shown.Clear();
        }

        /// <summary>Sets the default backup folder through the options page, as the user does; returns the folder.</summary>
        static string SetDefaultFolder()
        {
            string folder = Host.NewFolder();
            var editor = (IOptionEditor)ComponentManager.Singleton.CreateInstance(OPTION_EDITOR);
            var control = (OptionControl)editor.CreateControl();
            control.Controls.Find("TBParamBackupDefaultDirectory", true)[0].Text = folder;
            string message = null;
            System.Windows.Forms.Control failed = null;
            Assert.True(editor.Save(control, ref message, ref failed));
            return folder;
        }

        static ECATTargetDevice Drive(string address, string parFile)
        {
            var device = new ECATTargetDevice(VENDOR, PRODUCT, address);
            device.Path = parFile;
            return device;
        }

        [Fact]
        public void Command_IsJoinedUnderItsBatchWord()
        {
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand("ParamBackupRestore");

            Assert.IsType<ParamBackupRestoreCommand>(command);
            Assert.Equal(Resources.CMD_PARAM_BACKUP_RESTORE_NAME, command.Name);
            // From the main menu it is always offered; from a context menu only in the device tree (no view is open here).
            Assert.True(command.IsVisible(false));
            Assert.False(command.IsVisible(true));
        }

        [Fact]
        public void OptionsPage_StoresTheDefaultFolder_NewDevicesBackUpIntoIt()
        {
            string folder = SetDefaultFolder();

            Assert.Equal(folder, OptionsHelper.ParameterBackupDefaultDirectory);
            // A drive's default backup file: <address>_<base type>.par in the default folder.
            Assert.Equal(Path.Combine(folder, "1001_ServoDrive.par"), new ECATTargetDevice(VENDOR, PRODUCT, "1001").Path);
            // The option is exported with the others: the exportable option names the part's option key.
            var exportable = (IExportableOption)ComponentManager.Singleton.CreateInstance(EXPORTABLE_OPTION);
            Assert.Equal(OptionRoot.Application, exportable.Root);
            Assert.Contains(OptionsHelper.SUB_KEY_IDENTIFIER, exportable.Path);
        }

        [Fact]
        public void BackupToFile_TwoDrivesToOneFile_StopsInTheOfflineCheckWithoutTouchingTheController()
        {
            // Backup files are Windows paths (the part's directory rule asks for a drive letter).
            string file = @"C:\Backup\drive.par";
            var devices = new List<ITargetDevice> { Drive("1001", file), Drive("1002", file) };

            var director = new ParamBackupRestoreDirectorFactory(null, devices, null).GetDirector(ActionType.BACKUP_TO_FILE);
            var messages = director.Execute().ToList();

            var error = Assert.Single(messages, m => m.Severity == Severity.Error);
            Assert.Equal(string.Format(Resources.BACKUP_SAME_PATH_MESSAGE, "1001", "1002"), error.Text);
            // The steps the processing window shows, from the offline check to the backup itself.
            var steps = director.GetAllSteps().Select(s => s.Name).ToList();
            Assert.Equal(Resources.OFFLINE_VALIDATION_STEP_NAME, steps.First());
            Assert.Equal(9, steps.Count);
        }

        [Fact]
        public void BackupToFile_OntoAnExistingFile_AsksFirst_AndANoKeepsTheFile()
        {
            // Backup files are Windows paths: in a folder of its own, the file of that name stands for the existing backup.
            string file = @"C:\Backup\drive.par";
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Host.NewFolder();
            try
            {
                File.WriteAllText(file, "kept");
                Host.User.Answer = PromptResult.No;

                var messages = new ParamBackupRestoreDirectorFactory(null, new List<ITargetDevice> { Drive("1001", file) }, null).GetDirector(ActionType.BACKUP_TO_FILE).Execute().ToList();

                Assert.Contains(Resources.BACKUP_EXIST_SAME_NAME_FILE_PROMPT, Host.User.Shown);
                Assert.Equal(Resources.USER_CANCEL_BACKUP_MESSAGE, Assert.Single(messages, m => m.Severity == Severity.Error).Text);
                Assert.Equal("kept", File.ReadAllText(file));
            }
            finally
            {
                Host.User.Answer = PromptResult.Yes;
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void BackupToFile_DriveOfTheSameAddressTwice_IsRefused()
        {
            var devices = new List<ITargetDevice> { Drive("1001", @"C:\Backup\a.par"), Drive("1001", @"C:\Backup\b.par") };

            var messages = new ParamBackupRestoreDirectorFactory(null, devices, null).GetDirector(ActionType.BACKUP_TO_FILE).Execute().ToList();

            var error = Assert.Single(messages, m => m.Severity == Severity.Error);
            Assert.Equal(string.Format(Resources.MULTIPLE_DEVICE_SAME_ADDRESS, "1001"), error.Text);
        }

        [Fact]
        public void Archive_SavedAndReadBack_GivesTheDrivesWithTheirParameterFiles()
        {
            SetDefaultFolder();
            string work = Host.NewFolder();
            string par = Path.Combine(work, "1001_ServoDrive.par");
            File.WriteAllText(par, "[Parameters]\nP1-01=5\n");
            var other = Drive("1002", Path.Combine(work, "missing.par"));
            other.IsChecked = false;
            string archive = Path.Combine(work, "drives.zip");

            new ArchiveManager().Save(archive, new List<ITargetDevice> { Drive("1001", par), other });
            var messages = new ParamMessageService();
            Assert.True(new ArchiveGenerator().Generate(archive, (vendor, product) => true, messages, out IEnumerable<ITargetDevice> read));

            var devices = read.Cast<ECATTargetDevice>().ToList();
            Assert.Equal(new[] { "1001", "1002" }, devices.Select(d => d.Address));
            Assert.Equal(new[] { true, false }, devices.Select(d => d.IsChecked));
            Assert.Equal(VENDOR, devices[0].VendorId);
            Assert.Equal("[Parameters]\nP1-01=5\n", File.ReadAllText(devices[0].Path));
            Assert.Empty(messages.GetMessages());
            // The parameter files in the zip are protected by the code derived from the signed configuration.
            using (var zip = ZipFile.Read(archive))
                Assert.True(zip.Entries.Single(e => e.FileName.EndsWith(".par")).UsesEncryption);
        }

        [Fact]
        public void Archive_ParameterFileWithAnAmpersandInItsName_IsReadBackIntact()
        {
            SetDefaultFolder();
            string work = Host.NewFolder();
            string par = Path.Combine(work, "R&D.par");
            File.WriteAllText(par, "[Parameters]\nP1-01=5\n");
            string archive = Path.Combine(work, "drives.zip");

            new ArchiveManager().Save(archive, new List<ITargetDevice> { Drive("1001", par) });
            var messages = new ParamMessageService();
            Assert.True(new ArchiveGenerator().Generate(archive, (vendor, product) => true, messages, out IEnumerable<ITargetDevice> read));

            Assert.Empty(messages.GetMessages());
            Assert.Equal("[Parameters]\nP1-01=5\n", File.ReadAllText(Assert.Single(read).Path));
        }

        [Fact]
        public void Archive_UnsupportedDrive_IsLeftOutWithANotice()
        {
            SetDefaultFolder();
            string work = Host.NewFolder();
            string archive = Path.Combine(work, "drives.zip");
            new ArchiveManager().Save(archive, new List<ITargetDevice> { Drive("1001", Path.Combine(work, "none.par")) });
            var messages = new ParamMessageService();

            Assert.True(new ArchiveGenerator().Generate(archive, (vendor, product) => false, messages, out IEnumerable<ITargetDevice> read));

            Assert.Empty(read);
            var notice = Assert.Single(messages.GetMessages());
            Assert.Equal(Severity.Information, notice.Severity);
            Assert.Equal(string.Format(Resources.NOT_SUPPORT_DEVICE, "1001"), notice.Text);
        }

        [Fact]
        public void Archive_WithAnEditedConfiguration_IsRefused()
        {
            SetDefaultFolder();
            string work = Host.NewFolder();
            string archive = Path.Combine(work, "drives.zip");
            new ArchiveManager().Save(archive, new List<ITargetDevice> { Drive("1001", Path.Combine(work, "none.par")) });
            // Someone changes the drive's address in the signed configuration file.
            using (var zip = ZipFile.Read(archive))
            {
                var entry = zip.Entries.Single(e => e.FileName.EndsWith(".aconf"));
                var doc = new XmlDocument { PreserveWhitespace = true };
                using (var stream = new MemoryStream()) { entry.Extract(stream); stream.Position = 0; doc.Load(stream); }
                doc.SelectSingleNode("//Device/Address").InnerText = "1003";
                zip.RemoveEntry(entry);
                zip.AddEntry(GlobalConstants.CONFIG_FILE_NAME, doc.OuterXml);
                zip.Save();
            }

            Assert.False(new ArchiveGenerator().Generate(archive, (vendor, product) => true, new ParamMessageService(), out IEnumerable<ITargetDevice> read));

            Assert.Empty(read);
            Assert.Contains(Resources.CONFIG_FILE_CORRUPTED, Host.User.Shown);
        }

        [Fact]
        public void BackupToFile_ControllerRefusesTheAccessCode_StopsBeforeAnythingIsChanged()
        {
            // The controller answers the access code request with a failure status.
            var controller = new Controller(command => command.StartsWith("AccessCodeGet") ? "5" : "0");
            var devices = new List<ITargetDevice> { Drive("1001", @"C:\Backup\drive.par") };

            var messages = new ParamBackupRestoreDirectorFactory(controller, devices, null).GetDirector(ActionType.BACKUP_TO_FILE).Execute().ToList();

            Assert.Contains(messages, m => m.Severity == Severity.Error);
            // Only the access code was asked for: no version check, no stop, no servo off, no backup.
            Assert.Equal(new[] { "AccessCodeGet 1" }, controller.Commands);
            Assert.False(controller.Connected);
        }

        [Fact]
        public void Dialog_ArchiveAsSource_ListsTheSupportedDrivesOfTheArchive()
        {
            SetDefaultFolder();
            string work = Host.NewFolder();
            string archive = Path.Combine(work, "drives.zip");
            var unknown = new ECATTargetDevice("0x00000FFF", "0x00000001", "1002") { Path = Path.Combine(work, "b.par") };
            new ArchiveManager().Save(archive, new List<ITargetDevice> { Drive("1001", Path.Combine(work, "a.par")), unknown });
            var dialog = new MainWindowViewModel(false, null) { SelectedAction = ActionType.RESTORE_FROM_FILE, SelectedSource = TargetDeviceSource.ARCHIVE_FILE, ArchiveFilePath = archive };

            Assert.True(dialog.LoadTargetDevices());

            // Only the drive of the part's device matchings is offered; the other is reported.
            var device = Assert.Single(dialog.ConfigurationManager.GetAllTargetDevices());
            Assert.Equal("1001", device.Address);
            Assert.Equal(ActionType.RESTORE_FROM_FILE, dialog.ConfigurationManager.ActionType);
            Assert.Contains(dialog.MessageService.GetMessages(), m => m.Text == string.Format(Resources.NOT_SUPPORT_DEVICE, "1002"));
        }
    }
}

/*
 * Builds a startup command that packages every application under the selected controller of the
 * primary project. Validate only warns when this is the later of two restore commands, then defers
 * to the base. It also stores the message service and line id for later error messages. Execute
 * creates a fixed folder tree under a temporary path and collects the applications. For each one
 * it writes a download stream to a .app file, encrypts it to .app.scmd and deletes the plain file.
 * CreateIniConfigContent writes the controller's type, id and version plus the names Execute
 * collected, so Execute must run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class RestoreApplicationVM : CommandViewModelBase
    {
        /// <summary>
        /// Maps application name to object guid and is rebuilt on each Execute. Because names are
        /// keys, two applications with the same name under one controller make Dictionary.Add
        /// throw.
        /// </summary>
        private Dictionary<string, Guid> _appObjectsDic;
        private MessageService _messageService;
        private string _lineId;

        public RestoreApplicationVM(IStartupCmd cmd) : base(cmd)
        {
        }

        public IProject PrimaryProject
        {
            // Looked up again on every access, not cached.
            get { return APEnvironment.Engine.Projects.PrimaryProject; }
        }

        public override bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            _messageService = messageService;
            _lineId = lineId;

            //Duplicated
            if (list.Any(c => c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME) &&
                list.Any(c => c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME))
            {
                // This is the same rule as the SD-card restore: only the later of the two restore
                // commands reports the duplicate.
                var targetCmd = list.Last(c => c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME ||
                                                    c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME);
                if (targetCmd == this)
                {
                    messageService.AddMessage(new CmdMessage(
                        Severity.Warning,
                        Resources.MSG_RESTORE_APPLICATION_DUPLICATE_TEXT,
                        Resources.MSG_COMMON_SUGGESTION,
                        _lineId, DisplayName));
                }
            }

            return base.Validate(messageService, lineId, list);
        }

        public override bool Execute(MessageService messageService, string lineId)
        {
            // The base Execute runs first, and its return value is ignored.
            base.Execute(messageService, lineId);
            CreateReleatedFolder();
            GetMultipleApplicationObjects();
            // Processing stops at the first application that fails; folders and files already
            // produced for earlier applications stay in place.
            foreach (var appObj in _appObjectsDic)
            {
                // create folder by app name
                var appFolder = Path.Combine(TargetDir, appObj.Key);
                Directory.CreateDirectory(appFolder);

                // generate application file
                var path = Path.Combine(appFolder, appObj.Key + ".app");
                // Only a successful save plus boot-file generation leads to encryption; the plain
                // .app is deleted once the .scmd copy exists.
                if (CreateApplicationFile(path, appObj.Value))
                {
                    // encrypt application file
                    APEnvironment.SimpleEncryptor.Encrypt(Constants.CIPHER_TEXT,
                                                path,
                                                Path.Combine(appFolder, appObj.Key + ".app.scmd"));

                    // delete application file
                    File.Delete(path);
                }
                else
                {
                    // The remaining applications are skipped, and SaveApplicationFile has already
                    // added the error message.
                    return false;
                }
            }

            return true;
        }

        public override void CreateIniConfigContent()
        {
            base.CreateIniConfigContent();

            // Identity comes from the root controller of the node selected at the time of this
            // call.
            IDeviceObject devObj = APEnvironment.PSHelper.GetRootController(APEnvironment.PSHelper.GetSelectedNode().ObjectGuid,
                                            APEnvironment.PSHelper.GetSelectedNode().ProjectHandle);
            IniConfigDic.Add(Constants.TYPE, devObj.DeviceIdentification.Type.ToString(CultureInfo.InvariantCulture));
            IniConfigDic.Add(Constants.ID, devObj.DeviceIdentification.Id.ToString(CultureInfo.InvariantCulture));
            IniConfigDic.Add(Constants.VERSION, devObj.DeviceIdentification.Version.ToString(CultureInfo.InvariantCulture));

            // Keys are numbered from 1 in the dictionary's enumeration order.
            int cnt = 1;
            foreach (var item in _appObjectsDic)
            {
                IniConfigDic.Add(Constants.APPLICATION_KEY + cnt, item.Key);
                cnt++;
            }
        }

        /// <summary>
        /// Creates the fixed folder tree under the temporary path. CreateDirectory also makes
        /// missing parent folders and leaves existing ones as they are.
        /// </summary>
        private void CreateReleatedFolder()
        {
            var fileList = new List<string>();
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "DevMem");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "Setup");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "UserProg" + @"\" + "PlcLogic" + @"\" + "_cnc");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "UserProg" + @"\" + "PlcLogic" + @"\" + "ac_persistence");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "UserProg" + @"\" + "PlcLogic" + @"\" + "alarms");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "UserProg" + @"\" + "PlcLogic" + @"\" + "trend");
            fileList.Add("PLC CARD" + @"\" + "StartupCmds" + @"\" + "SysDup" + @"\" + "UserProg" + @"\" + "PlcLogic" + @"\" + "visu");
            foreach (var item in fileList)
            {
                Directory.CreateDirectory(Path.Combine(FileGeneratorBase.GetTempRandomPath(), item));
            }
        }

        private void GetMultipleApplicationObjects()
        {
            _appObjectsDic = new Dictionary<string, Guid>();
            // Keeps only application objects whose root controller guid equals the selected node's
            // guid, so there is a match only when the selected node is that controller.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(PrimaryProject.Handle))
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(PrimaryProject.Handle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType) &&
                    APEnvironment.PSHelper.GetRootControllerGuid(guid, PrimaryProject.Handle) == APEnvironment.PSHelper.GetSelectedNode().ObjectGuid)
                {
                    _appObjectsDic.Add(metaObjectStub.Name, guid);
                }
            }
        }

        private bool CreateApplicationFile(string appPath, Guid appGuid)
        {
            // A failed save adds a message and the method returns false without generating the
            // boot files.
            if (!SaveApplicationFile(appPath, appGuid))
            {
                return false;
            }
            
            if (PrimaryProject != null)
            {
                // Every provider writes its boot files for the same application and receives the
                // .app path.
                foreach (IOfflineBootApplicationFilesProvider offlineProvider in APEnvironment.CreateOfflineBootApplicationFilesProviders())
                {
                    offlineProvider.CreateOfflineBootApplicationFiles(PrimaryProject.Handle, appGuid, appPath);
                }
            }
            
            return true;
        }

        private bool SaveApplicationFile(string appPath, Guid appGuid)
        {
            try
            {
                IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(appGuid);
                // Encrypts nothing itself: it throws X509UsageException when enforced signing or
                // certificate encryption cannot be met, and the catch below turns that into the
                // generic save error.
                EncryptApplicationFile(appGuid);
                // FileMode.Create overwrites any .app file left at this path.
                AuthFileStream fileStream = new AuthFileStream(appPath, FileMode.Create, FileAccess.ReadWrite);

                BinaryWriter bw = new BinaryWriter(fileStream);
                // Invoke waits until the download stream has been written on the dispatcher's
                // thread, so the flushes below see all the data.
                Dispatcher?.Invoke(() =>
                {
                    application.StreamDownloadCommand(bw);
                });

                // The writer is flushed first, then the underlying stream, and then the file is
                // closed.
                bw.Flush();
                bw.BaseStream.Flush();
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                // Any exception, including the X509 checks, ends up as this single error with the
                // stored line id.
                _messageService.AddMessage(new CmdMessage(
                    Severity.Error,
                    Resources.MSG_GENERTAE_APPLICATION_FILE_FAILED,
                    Resources.MSG_COMMON_SUGGESTION,
                    _lineId, DisplayName));
                return false;
            }
        }

        private void EncryptApplicationFile(Guid appGuid)
        {
            // When signing is enforced, the current user must be an IX509CurrentUser2 with a
            // non-empty signature thumbprint.
            if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignApp))
            {
                var currentUser = APEnvironment.SecurityMgr.CurrentUser as IX509CurrentUser2;
                if (currentUser == null || string.IsNullOrEmpty(currentUser.SignatureThumbprint))
                {
                    throw new X509UsageException(X509UseCase.SignApp, string.Empty);
                }
            }

            // This call throws if a configured thumbprint cannot be resolved. The check below adds
            // that at least one certificate must exist when encryption with an app password is
            // enforced.
            X509Certificate2Collection certCollection = GetEncryptionSettingsFromApplication(appGuid);
            if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.EncryptWithAppPassword))
            {
                if (certCollection == null || certCollection.Count == 0)
                {
                    throw new X509UsageException(X509UseCase.EncryptWithAppPassword, string.Empty);
                }
            }
        }

        /// <summary>
        /// Returns null when the object is not IApplicationObject8 or certificate encryption is
        /// off. Otherwise each listed thumbprint must resolve to a certificate.
        /// </summary>
        private X509Certificate2Collection GetEncryptionSettingsFromApplication(Guid guidApplication)
        {
            X509Certificate2Collection x509Certificate2Collection = null;
            IApplicationObject8 applicationObject8 = APEnvironment.ObjectMgr.GetObjectToRead(PrimaryProject.Handle, guidApplication)
                                                            .Object as IApplicationObject8;
            if (applicationObject8 != null && applicationObject8.EncryptedDownloadWithX509Certificates)
            {
                foreach (string thumpPrint in applicationObject8.EncryptedDownloadX509Thumbprints)
                {
                    System.Security.Cryptography.X509Certificates.X509Certificate2 certForThumbprint = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(X509UseCase.EncryptWithAppPassword, thumpPrint);
                    if (certForThumbprint != null)
                    {
                        if (x509Certificate2Collection == null)
                        {
                            x509Certificate2Collection = new X509Certificate2Collection();
                        }
                        x509Certificate2Collection.Add(certForThumbprint);
                    }
                }
                // Example: three thumbprints with one unresolved give a count of 2 against 3 and
                // throw. An empty thumbprint list leaves the collection null and throws too.
                if (x509Certificate2Collection == null || x509Certificate2Collection.Count != applicationObject8.EncryptedDownloadX509Thumbprints.Count)
                {
                    throw new X509UsageException(X509UseCase.EncryptWithAppPassword, string.Empty);
                }
            }
            return x509Certificate2Collection;
        }
    }
}

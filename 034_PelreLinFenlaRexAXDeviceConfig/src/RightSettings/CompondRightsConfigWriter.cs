/*
 * Packs a rights settings page's user, access right and symbol set authorization data into one zip
 * archive. The constructor builds one sub-writer per sub-control, and builds the rights writer
 * only when that control exists. Write deletes any old target and has each sub-writer write its
 * file into a fresh random folder under the temp path, named by that sub-writer's FileName. It
 * then zips the folder to the target. Any exception is logged and leaves the result false;
 * too-long paths and other IO errors also prompt the user.
 */
using System;
using System.IO;
using System.IO.Compression;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class CompondRightsConfigWriter : ConfigWriter
    {
        private readonly UsersConfigWriter _usersConfigWriter;

        private readonly RightsConfigWriter _rightsConfigWriter;

        private readonly SymbolSetAuthorizationConfigWriter _symbolSetConfigWriter;

        public CompondRightsConfigWriter(RightSettingsConfigPage control) : base(control)
        {
            _usersConfigWriter = UsersConfigWriterFactory.Create(control.UserManagementCtrl.Control);
            _symbolSetConfigWriter = new SymbolSetAuthorizationConfigWriter(control.SymbolAuthManagementCtrl.Control);
            // Only the rights writer is optional; Write checks it for null and then leaves its
            // file out.
            if (control?.RightManagementCtrl?.Control != null)
            {
                _rightsConfigWriter = new RightsConfigWriter(control.RightManagementCtrl.Control);
            }
        }

        public override bool Write(string fileName)
        {
            var result = false;
            try
            {
                // 删除已经存在的文件
                if (File.Exists(fileName))
                {
                    // ZipFile.CreateFromDirectory throws if the archive already exists, so an old
                    // target has to be deleted first.
                    File.Delete(fileName);
                }

                var baseTempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                if (Directory.Exists(baseTempFolder))
                {
                    Directory.Delete(baseTempFolder, true);
                }
                Directory.CreateDirectory(baseTempFolder);

                var userFileName = Path.Combine(baseTempFolder, _usersConfigWriter.FileName);
                // The sub-writers' return values are ignored. One that writes no file, as the
                // rights and symbol writers do when they have no data, just leaves its entry out
                // of the archive.
                _usersConfigWriter.Write(userFileName);

                // 写 rights.drm 数据
                if (_rightsConfigWriter != null)
                {
                    var rightFileName = Path.Combine(baseTempFolder, _rightsConfigWriter.FileName);
                    _rightsConfigWriter.Write(rightFileName);
                }

                var symbolSetFileName = Path.Combine(baseTempFolder, _symbolSetConfigWriter.FileName);
                _symbolSetConfigWriter.Write(symbolSetFileName);

                // 生成压缩包
                ZipFile.CreateFromDirectory(baseTempFolder, fileName);

                result = true;
            }
            catch (PathTooLongException pathTooLongEx)
            {
                // PathTooLongException derives from IOException, so this handler must stay first
                // or long paths would be reported as a file in use.
                LogWrapper.Info(this.ToTypeFullName(), pathTooLongEx.Message, null);
                APEnvironment.MessageService.Prompt(Resource.PATH_TOO_LONG, PromptChoice.OK, PromptResult.OK, "SaveAllError_PathTooLong");
            }
            catch (IOException ioEx)
            {
                LogWrapper.Info(this.ToTypeFullName(), ioEx.Message, null);
                APEnvironment.MessageService.Prompt(Resource.SPECIFIED_FILE_IS_IN_USE, PromptChoice.OK, PromptResult.OK, "SaveAllError_FileInUse");
            }
            catch (Exception ex)
            {
                LogWrapper.Info(this.ToTypeFullName(), ex.Message, null);
            }
            return result;
        }
    }
}

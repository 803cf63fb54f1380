/*
 * Writes and reads password-protected ZIP archives that back up device parameter files together
 * with a signed XML configuration. Save asks the version's IArchiveConfig to write the
 * configuration and copy parameter files into a temporary folder, then Compress zips them and
 * deletes that folder. Load runs the reverse path in a fixed order: GetConfigXml reads and
 * signature-checks the configuration, GetArchiveConfig picks a handler by its version attribute,
 * Extract unpacks into a fresh folder, and LoadDevices rebuilds the devices. Each failing step
 * logs or prompts the user and makes the whole operation return false.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObjectAbstraction;
using System.Windows.Markup.Localizer;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal class ArchiveManager: IArchiveManager
  {
    /// <summary>
    /// Handlers keyed by configuration version string; the constructor registers only
    /// CONFIG_FILE_VERSION, so archives carrying any other version are rejected as incompatible.
    /// </summary>
    readonly Dictionary<string, IArchiveConfig> _archiveConfigs = new Dictionary<string, IArchiveConfig> ();
    public ArchiveManager()
    {
      _archiveConfigs.Add(GlobalConstants.CONFIG_FILE_VERSION, new ArchiveConfig());
    }
    
    #region Properties

    /// <summary>
    /// Save reads this once and keeps the value, because Compress deletes that same directory when
    /// it finishes.
    /// </summary>
    protected string SavingPath
    {
      get {
        return Utility.GetTemporaryDirectory(true);
      }
    }

    /// <summary>
    /// Every read has side effects: it builds a new random subfolder under the default backup
    /// directory and deletes and recreates it, so Load reads it only once.
    /// </summary>
    protected string LoadingPath
    {
      get {
        var loadingPath = OptionsHelper.ParameterBackupDefaultDirectory;
        // The trim and append leave exactly one trailing backslash, so a base of "D:\bak" becomes
        // "D:\bak\<random>\".
        loadingPath = System.IO.Path.Combine(loadingPath, Path.GetRandomFileName()).TrimEnd('\\') + @"\";
        if (Directory.Exists(loadingPath))
        {
          Directory.Delete(loadingPath, true);
        }
        Directory.CreateDirectory(loadingPath);
        return loadingPath;
      }
    }

    #endregion

    #region IArchiveManager

    public void Save(string path, IList<ITargetDevice> targetDevices)
    {
      if (targetDevices == null || !targetDevices.Any())
      {
        MessageService.Prompt(Resources.ARCHIVE_FAILED_EMPTY_DEVICE_LIST);
        return;
      }

      var workingPath = SavingPath;
      Directory.CreateDirectory(Path.Combine(workingPath, GlobalConstants.PAR_FOLDER_NAME));
      // The handler writes the configuration file into workingPath and the parameter files into
      // its PAR_FOLDER_NAME subfolder; a null or empty returned path means it failed.
      var configFilePath = _archiveConfigs[GlobalConstants.CONFIG_FILE_VERSION].Save(workingPath, targetDevices);
      if (string.IsNullOrEmpty(configFilePath))
      {
        MessageService.Prompt(Resources.ARCHIVE_FAILED_GENERATE_FAILED);
        return;
      }
      if (!Compress(configFilePath, workingPath, GlobalConstants.PAR_FOLDER_NAME, path))
      {
        MessageService.Prompt(Resources.ARCHIVE_FAILED_GENERATE_FAILED);
      }
    }

    public bool Compress(string configFilePath, string workingPath, string parFolder, string target)
    {
      try
      {
        var directory = Path.GetDirectoryName(target);
        if (!Directory.Exists(directory))
        {
          Directory.CreateDirectory(directory);
        }

        using (var zip = new ZipFile())
        {
          // The configuration entry is added before Password is set, so with DotNetZip it stays
          // unencrypted; GetConfigXml relies on this to read it and recover the password.
          zip.AddFile(configFilePath, @"");
          // The password is derived from the configuration file, and a missing one aborts the
          // archive.
          var securecode = _archiveConfigs[GlobalConstants.CONFIG_FILE_VERSION].GetSecurecodeFromConfigFile(configFilePath);
          if (string.IsNullOrEmpty(securecode))
          {
            LogWrapper.Error(this.ToTypeFullName(), "Get secure code from config file failed.");
            return false;
          }
          zip.Password = securecode;
          // Parameter files are added after the password is set, so they are encrypted, and they
          // keep the PAR_FOLDER_NAME folder inside the archive.
          zip.AddDirectory(Path.Combine(workingPath, parFolder), parFolder);
          zip.Save(target);
        }
      }
      catch (Exception ex)
      {
        LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
        return false;
      }
      finally
      {
        // Runs on success, on exception and on the early return, so the temporary working folder
        // never outlives the call.
        Directory.Delete(workingPath, true);
      }
      return true;
    }

    public bool Extract(IArchiveConfig archiveConfig, XmlDocument configXml, string archiveFilePath, string workingPath)
    {
      try
      {
        using (var zip = new ZipFile(archiveFilePath))
        {
          var securecode = archiveConfig.GetSecurecodeFromConfigFile(configXml);
          zip.Password = securecode;
          // Every entry is checked before anything is extracted, so one entry leading out of the
          // folder stops the whole extraction with nothing written.
          foreach (var entry in zip.Entries)
          {
            if (!IsInsideFolder(workingPath, entry.FileName))
            {
              throw new InvalidDataException(string.Format("Archive entry '{0}' lies outside the working folder.", entry.FileName));
            }
          }
          zip.ExtractAll(workingPath);
        }

        // Extraction recreates the PAR_FOLDER_NAME subfolder, and its files must sit directly in
        // workingPath for the device loaders.
        if(!MoveParFiles(workingPath))
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
        MessageService.Prompt(Resources.EXTRACT_PAR_FILES_FAILED);
        return false;
      }
      finally
      {
        // Removes the extracted configuration file from the working folder whether extraction
        // succeeded or not.
        File.Delete(Path.Combine(workingPath, GlobalConstants.CONFIG_FILE_NAME));
      }
      return true;
    }

    public bool Load(string archiveFilePath, Func<string, string, bool> IsValidSlaveDevice, IParamMessageService messageService, out IEnumerable<ITargetDevice> targetDevices)
    {
      targetDevices = new List<ITargetDevice>();
      var configXml = GetConfigXml(archiveFilePath);
      if (configXml == null)
      {
        return false;
      }

      var archiveConfig = GetArchiveConfig(configXml);
      if (archiveConfig == null)
      {
        return false;
      }

      var workingPath = LoadingPath;
      if (!Extract(archiveConfig, configXml, archiveFilePath, workingPath))
      {
        return false;
      }
      return LoadDevices(archiveConfig, workingPath, configXml, IsValidSlaveDevice, messageService, out targetDevices);
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Resolves the entry against the folder, which always ends in a separator, and checks the
    /// prefix case-insensitively. For example, folder "C:\w" with entry "..\x.par" resolves to
    /// "C:\x.par", which is rejected; the trailing separator also keeps "C:\w2\a" from counting as
    /// inside "C:\w".
    /// </summary>
    private static bool IsInsideFolder(string folder, string entryName)
    {
      var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
      if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        basePath += Path.DirectorySeparatorChar;
      }
      var entryPath = Path.GetFullPath(Path.Combine(basePath, entryName));
      return entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    IArchiveConfig GetArchiveConfig(XmlDocument configXml)
    {
      // The version attribute on the root element selects the handler used both for the password
      // and for loading the devices.
      var version = configXml.DocumentElement.Attributes[GlobalConstants.CONFIG_FILE_ATTR_VERSION].InnerXml;
      IArchiveConfig archiveConfig = null;
      if (!_archiveConfigs.TryGetValue(version, out archiveConfig))
      {
        var errorMsg = string.Format(Resources.NOT_COMPATIBLE_ARCHIVE_FILE, version);
        MessageService.Prompt(errorMsg);
        return null;
      }
      return archiveConfig;
    }

    protected XmlDocument GetConfigXml(string archiveFilePath)
    {
      if (!File.Exists(archiveFilePath))
      {
        MessageService.Prompt(Resources.CAN_NOT_FOUND_ARCHIVE_FILE);
        return null;
      }

      try
      {
        using (var zip = ZipFile.Read(archiveFilePath))
        {
          // This is a DotNetZip selection expression, and only the first matching entry is used.
          var configSelector = "name = *.aconf";
          var configFileZipEntry = zip.SelectEntries(configSelector).FirstOrDefault();
          if (configFileZipEntry == null)
          {
            MessageService.Prompt(Resources.CONFIG_FILE_MISSING);
            return null;
          }

          var configXml = new XmlDocument();
          using (MemoryStream stream = new MemoryStream())
          {
            configFileZipEntry.Extract(stream);
            // Extract leaves the stream positioned at its end, so it is rewound before the XML is
            // parsed.
            stream.Seek(0, SeekOrigin.Begin);
            configXml.Load(stream);
            // The signature is checked before the configuration is trusted for its version or
            // password.
            if(!CheckSignature(configXml))
            {
              return null;
            }
            return configXml;
          }
        }
      }
      catch (Exception ex)
      {
        LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
        MessageService.Prompt(Resources.CONFIG_FILE_CORRUPTED);
        return null;
      }
    }

    protected bool CheckSignature(XmlDocument configXml)
    {
      if (!new SignatureProtector().Validate(configXml))
      {
        LogWrapper.Error(this.ToTypeFullName(), "Archive configuration file is corrupted.");
        MessageService.Prompt(Resources.CONFIG_FILE_CORRUPTED);
        return false;
      }
      return true;
    }

    protected bool MoveParFiles(string workingPath)
    {
      try
      {
        var parFilePath = Path.Combine(workingPath, GlobalConstants.PAR_FOLDER_NAME);
        foreach (var file in Directory.EnumerateFiles(parFilePath))
        {
          // File.Move throws if a file with the same name already exists in workingPath; the catch
          // turns that into a false result.
          File.Move(file, Path.Combine(workingPath, Path.GetFileName(file)));
        }
        Directory.Delete(parFilePath, true);
      }
      catch (Exception ex)
      {
        LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
        MessageService.Prompt(Resources.EXTRACT_PAR_FILES_FAILED);
        return false;
      }
      return true;
    }

    protected bool LoadDevices(IArchiveConfig archiveConfig, string workingPath, XmlDocument configXml, Func<string, string, bool> IsValidSlaveDevice, IParamMessageService messageService, out IEnumerable<ITargetDevice> targetDevices)
    {
      try
      {
        // Any exception from the handler yields an empty device list and false rather than a
        // partial result.
        targetDevices = archiveConfig.Load(workingPath, configXml, IsValidSlaveDevice, messageService);
      }
      catch (Exception ex)
      {
        LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
        targetDevices = new List<ITargetDevice>();
        MessageService.Prompt(Resources.LOAD_ARCHIVE_DEVICE_FAILED);
        return false;
      }
      return true;
    }

    public ILogWrapper LogWrapper
    {
      // Both services are looked up from APEnvironment on each access, not cached.
      get { return APEnvironment.LogWrapper; }
    }
   
    public IMessageService MessageService
    {
      get { return APEnvironment.Engine.MessageService; }
    }

    #endregion
  }
}

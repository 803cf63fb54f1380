/*
 * Writes one device's backup entry as a Device XML element and reads such elements back. On write
 * it copies the device's .par file into the archive folder and stores its name and a content hash.
 * On load, GetPath rebuilds the file path in the working folder and checks the hash, reporting and
 * deleting files that do not match. CreateTargetDevice returns null here and is meant to be
 * overridden by subclasses such as EtherCATDeviceConfig.
 */
using System;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectAbstraction;
using PELTELOR.ElreVia.Online;


using PELTELOR.ElreVia.ComponentModelWinAbstraction;
using PelreLin.FenlaRex.CommonUtilities.Protector;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal class DeviceConfig
  {
    // for write
    public virtual XmlNode CreateDeviceNode(string parFolderPath, XmlDocument configXml, ITargetDevice targetDevice)
    {
      var deviceNode = configXml.CreateElement(DEVICE_ELEM_NAME);
      AppendChild(deviceNode, configXml, ADDRESS_ELEM_NAME, targetDevice.Address);
      AppendChild(deviceNode, configXml, CHECKED_ELEM_NAME, targetDevice.IsChecked.ToString());
      // The Path element stores only the file name of the copy, which may carry a suffix, while
      // the hash is taken from the original file, whose content is the same.
      AppendChild(deviceNode, configXml, PATH_ELEM_NAME, CopyParFile(targetDevice.Path, parFolderPath));
      AppendChild(deviceNode, configXml, HASH_ELEM_NAME, GetHash(targetDevice.Path));
      return deviceNode;
    }

    protected string CopyParFile(string filePath, string parFolderPath)
    {
      if (!File.Exists(filePath)
        || !Path.GetExtension(filePath).Equals(FILE_NAME_EXTENSION, StringComparison.OrdinalIgnoreCase))
      {
        // Missing files and files without the .par extension are not copied; only their name is
        // recorded.
        return FileHelper.GetFileName(filePath);
      }
      var destPath = GetDestPath(filePath, parFolderPath);
      File.Copy(filePath, destPath, true);
      return FileHelper.GetFileName(destPath);
    }

    protected string GetDestPath(string path, string parFolderPath)
    {
      var name = FileHelper.GetFileName(path);
      var destPath = Path.Combine(parFolderPath, name);
      // Appends "_1" until the name is free, so with "a.par" and "a_1.par" already present,
      // "a.par" is stored as "a_1_1.par".
      for (; File.Exists(destPath); destPath = Path.Combine(parFolderPath, $"{Path.GetFileNameWithoutExtension(destPath)}_1{Path.GetExtension(destPath)}")) ;
      return destPath;
    }

    protected string GetHash(string filePath)
    {
      if (!File.Exists(filePath)
        || !Path.GetExtension(filePath).Equals(FILE_NAME_EXTENSION, StringComparison.OrdinalIgnoreCase))
      {
        // The empty hash matches what GetPath recomputes for a file that was never copied, so such
        // entries load without an error.
        return string.Empty;
      }
      return _fileContentProtector.GetHash(filePath);
    }

    protected void AppendChild(XmlNode parentNode, XmlDocument configXml, string xmlName, string text)
    {
      var node = configXml.CreateElement(xmlName);
      node.InnerText = text;
      parentNode.AppendChild(node);
    }

    // for load
    public virtual ITargetDevice CreateTargetDevice(string workingPath, XmlNode deviceNode, IParamMessageService messageService)
    {
      return null;
    }

    protected virtual string GetAddress(XmlNode deviceNode)
    {
      XmlNode addressNode = deviceNode.SelectSingleNode(ADDRESS_ELEM_NAME);
      if (addressNode != null)
      {
        return addressNode.InnerXml;
      }
      return string.Empty;
    }

    protected virtual bool GetChecked(XmlNode deviceNode)
    {
      var node = deviceNode.SelectSingleNode(CHECKED_ELEM_NAME);
      if (node == null)
      {
        // A missing or unparsable Checked element counts as checked; only text that parses as
        // false, such as "False" from bool.ToString, unchecks the device.
        return true;
      }
      var isChecked = false;
      if (!bool.TryParse(node.InnerXml, out isChecked))
      {
        return true;
      }
      return isChecked;
    }

    protected virtual string GetPath(string workingPath, ITargetDevice targetDevice, XmlNode deviceNode, IParamMessageService messageService)
    {
      var pathNode = deviceNode.SelectSingleNode(PATH_ELEM_NAME);
      if (pathNode == null || string.IsNullOrEmpty(pathNode.InnerText))
      {
        // With no stored file name the working folder itself is returned as the path.
        return workingPath;
      }

      // Path.GetFileName drops any directory part of the stored name, so the file is always looked
      // up directly in the working folder.
      var path = Path.Combine(workingPath, Path.GetFileName(pathNode.InnerText));
      var hashNode = deviceNode.SelectSingleNode(HASH_ELEM_NAME);
      if (hashNode == null)
      {
        return path;
      }

      var hash = GetHash(path);
      // A mismatch reports an error against the device and deletes the file, but the path is still
      // returned.
      if (!hashNode.InnerXml.Equals(hash))
      {
        var errorMsg = string.Format(Resources.PAR_FILE_CORRUPTED, pathNode.InnerText);
        var deviceName = Utility.GetDeviceName(targetDevice);
        messageService.AddMessage(new Message(targetDevice.InstanceId, Severity.Error, errorMsg, deviceName));
        File.Delete(path);
      }
      return path;
    }
    #region Properties

    protected IFileHelper FileHelper
    {
      get { return APEnvironment.FileHelper; }
    }

    #endregion

    #region Fields
    protected readonly string DEVICE_ELEM_NAME = "Device";
    protected readonly string ADDRESS_ELEM_NAME = "Address";
    protected readonly string CHECKED_ELEM_NAME = "Checked";
    protected readonly string PATH_ELEM_NAME = "Path";
    protected readonly string HASH_ELEM_NAME = "Hash";
    readonly string FILE_NAME_EXTENSION = ".par";
    protected readonly FileContentProtectorBase _fileContentProtector = new FileContentProtectorBase();
    #endregion
  }
}

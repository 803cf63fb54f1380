/*
 * Writes a target-device list under a working path and rebuilds it from configuration XML. Load
 * filters slaves by a vendor/product predicate and reports problems through the message service.
 * The secure code can be read from a file path or from an already parsed document.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;
  using System.Xml;

  internal interface IArchiveConfig
  {
    string Save(string workingPath, IList<ITargetDevice> targetDevices);

    string GetSecurecodeFromConfigFile(string configFilePath);

    string GetSecurecodeFromConfigFile(XmlDocument configFileXml);

    IList<ITargetDevice> Load(string workingPath, XmlDocument configXml, Func<string, string, bool> IsValidSlaveDevice, IParamMessageService messageService);
  }
}

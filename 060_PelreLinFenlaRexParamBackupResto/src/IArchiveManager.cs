/*
 * Saves target devices to an archive path and loads them back. Load returns success as a bool and
 * gives the devices through out.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;

  internal interface IArchiveManager
  {
    void Save(string path, IList<ITargetDevice> targetDevices);

    bool Load(string archiveFilePath, Func<string, string, bool> IsValidSlaveDevice, IParamMessageService messageService, out IEnumerable<ITargetDevice> targetDevices);
  }
}

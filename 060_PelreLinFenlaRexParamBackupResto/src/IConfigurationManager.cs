/*
 * Holds the current action type and the target-device list. Devices can be added, removed (the
 * bool tells whether one was removed), listed, cleared, or filtered by address and concrete type
 * T.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;

  internal interface IConfigurationManager
  {
    ActionType ActionType { get; set; }

    void AddTargetDevice(ITargetDevice targetDevice);

    bool RemoveTargetDevice(ITargetDevice targetDevice);

    IList<ITargetDevice> GetAllTargetDevices();

    IEnumerable<T> GetTargetDevices<T>(string address) where T : class, ITargetDevice;

    void ClearTargetDevices();
  }
}

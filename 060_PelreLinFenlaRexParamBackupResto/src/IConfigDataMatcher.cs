/*
 * Checks whether configuration data match, and identifies slave devices by vendor ID and product
 * code strings. FindSlaveDevice returns success and gives the device through out.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;

  internal interface IConfigDataMatcher
  {
    bool IsMatch();

    bool IsValidSlaveDevice(string vendorId, string productCode);

    bool FindSlaveDevice(string vendorId, string productCode, out SlaveDevice slaveDevice);

    IEnumerable<string> GetSupportSlaveTypes();

    string GetBaseType(string vendorId, string productCode);
  }
}

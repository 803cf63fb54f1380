/*
 * Holds the "matchings" list read from JSON and answers whether a device object matches a master
 * device of a given subcategory. The first matching that supports the device's controller and
 * finds a master device for its identification decides the result.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal class ConfigData
  {
    /// <summary>
    /// Json.NET fills this through the private setter because of the JsonProperty attribute.
    /// </summary>
    [JsonProperty("matchings")]
    public List<MatchingInfo> MatchingList
    {
      get; private set;
    }

    public static ConfigData FromJson(string json)
    {
      return JsonConvert.DeserializeObject<ConfigData>(json);
    }

    public bool IsMatchedMasterDevice(IDeviceObject deviceObject, string subcategory)
    {
      MasterDevice masterDevice;
      if(!FindMasterDeviceInfo(deviceObject, out masterDevice))
      {
        return false;
      }

      // string.Equals on two strings is ordinal and case-sensitive; a null deviceObject or no
      // match gives false.
      return string.Equals(subcategory, masterDevice.Subcategory);
    }

    private bool FindMasterDeviceInfo(IDeviceObject deviceObject, out MasterDevice masterDevice)
    {
      masterDevice = null;
      if (deviceObject == null)
      {
        return false;
      }

      foreach (var matching in MatchingList)
      {
        // 通过设备 Category 信息来判断是否为其所适合的设备
        if(!matching.IsSupportController(deviceObject))
        {
          continue;
        }

        if (matching.FindMasterDevice((deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation, out masterDevice))
        {
          return true;
        }
      }
      return false;
    }
  }
}

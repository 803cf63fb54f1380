/*
 * Matches a device against a JSON-bound table in which each entry pairs a command GUID string with
 * a list of devices. IsMatchedDevicebyCommandGuid walks the entries in order and returns true as
 * soon as an entry's GUID equals the requested command and one of its devices has the same type
 * and the same id, ignoring case. Otherwise it returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using Newtonsoft.Json;
using PelreLin.FenlaRex.Sdk.Core;
using PelreLin.FenlaRex.Sdk.PkgStorage;
namespace PelreLin.FenlaRex.SoftMotionAxis.HideSoftMotionCommandHandler
{
internal class DeviceSupportFilter
{
[JsonProperty("command_guids")]
protected List<HideCustomizedCommandGuid> hideCommandGuidList{get;set;}
        public bool IsMatchedDevicebyCommandGuid(DeviceObjectInfo deviceObjInfo, Guid cmdGuid)
        {
            // A null device never matches, whatever the table holds.
            if (deviceObjInfo == null) return false;
            foreach(var hideCustomizedCommandGuid in hideCommandGuidList)
            {
               // Entries whose GUID text does not parse are skipped rather than failing the
               // lookup.
               if(Guid.TryParse(hideCustomizedCommandGuid.CommandGuid,out Guid guidTypedCommand))
               {
                   if(guidTypedCommand.CompareTo(cmdGuid)  == 0)
                   {
                       // For example, device type 3 with id "abc" matches a listed device with
                       // type 3 and id "ABC".
                       if(hideCustomizedCommandGuid.DevicesList.Any(device => device.Type == deviceObjInfo.Type && device.Id.Equals(deviceObjInfo.Id, System.StringComparison.OrdinalIgnoreCase))) 
                           return true;
                   }
               }          
            }
            return false;
        }
}
internal class HideCustomizedCommandGuid
{
[JsonProperty("command_guid")]
public string CommandGuid{get;set;}
[JsonProperty("devices")]
public IList<DeviceObjectInfo> DevicesList{get;set;}
}

public class DeviceObjectInfo
{
[JsonProperty("type")]
public int Type {get;set;}
[JsonProperty("id")]
public string Id{get; set;}
}
}

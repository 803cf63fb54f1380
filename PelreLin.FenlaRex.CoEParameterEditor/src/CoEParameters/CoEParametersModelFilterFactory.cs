// Written for this build: the part's factory of the CoE parameter model filters (ICoEParametersModelFilterFactory of
// 037; not shipped): the filters are the loaded plug-in types that implement ICoEParametersModelFilter, found by their
// category; which category a device takes is read from the product line's table beside the program
// (Common/Device/CoEParametersModel.json: [{ "type": 65, "id": "...", "model": "W3" }]); a device it names not takes Normal.
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    [TypeGuid("{4F2A8E63-1D7B-4C09-95E4-B8A3C6D10E57}")]
    public class CoEParametersModelFilterFactory : ICoEParametersModelFilterFactory
    {
        internal const string TABLE_FILE = "CoEParametersModel.json";

        Dictionary<CoEParametersModelCategory, ICoEParametersModelFilter> _filters;

        /// <summary>The filter of the category; the Normal filter for a category no loaded filter has (Invalid).</summary>
        public ICoEParametersModelFilter GetCoEParametersModel(CoEParametersModelCategory category)
        {
            var filters = Filters;
            ICoEParametersModelFilter filter;
            if (filters.TryGetValue(category, out filter) || filters.TryGetValue(CoEParametersModelCategory.Normal, out filter))
            {
                return filter;
            }

            return null;
        }

        public ICoEParametersModelFilter GetCoEParametersModel(int deviceType, string deviceID)
        {
            return GetCoEParametersModel(GetCategory(deviceType, deviceID));
        }

        /// <summary>The filter of the device's drive (a K-bus module takes the category of the drive it is plugged into).</summary>
        public ICoEParametersModelFilter GetCoEParametersModel(IDeviceObject devObj)
        {
            if (devObj == null || devObj.DeviceIdentification == null)
            {
                return GetCoEParametersModel(CoEParametersModelCategory.Normal);
            }

            IDeviceObject drive = devObj;
            if (devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS && devObj.MetaObject != null)
            {
                drive = Utility.GetDriveDeviceObject(devObj) ?? devObj;
            }

            return GetCoEParametersModel(drive.DeviceIdentification.Type, drive.DeviceIdentification.Id);
        }

        Dictionary<CoEParametersModelCategory, ICoEParametersModelFilter> Filters
        {
            get
            {
                if (_filters == null)
                {
                    var filters = new Dictionary<CoEParametersModelCategory, ICoEParametersModelFilter>();
                    foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICoEParametersModelFilter).FullName))
                    {
                        var filter = ComponentManager.Singleton.CreateInstance<ICoEParametersModelFilter>(typeGuid);
                        if (filter != null && !filters.ContainsKey(filter.Category))
                        {
                            filters.Add(filter.Category, filter);
                        }
                    }

                    _filters = filters;
                }

                return _filters;
            }
        }

        /// <summary>The category the table beside the program gives the device (type and id); Normal when it names none.</summary>
        static CoEParametersModelCategory GetCategory(int deviceType, string deviceID)
        {
            string path = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", TABLE_FILE);
            if (!File.Exists(path))
            {
                return CoEParametersModelCategory.Normal;
            }

            foreach (JObject entry in JArray.Parse(File.ReadAllText(path)).OfType<JObject>())
            {
                CoEParametersModelCategory category;
                if ((int?)entry["type"] == deviceType && string.Equals((string)entry["id"], deviceID, StringComparison.OrdinalIgnoreCase)
                    && Enum.TryParse((string)entry["model"], true, out category))
                {
                    return category;
                }
            }

            return CoEParametersModelCategory.Normal;
        }
    }
}

/*
 * One wrapper parameter: its name, path, transform, ids, update settings and IO-mapping flag, with
 * accessors that read the current or default value from a device object or write a value to it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public interface IDDFWrapperParameter
    {
        string Name { get; set; }
        /// <summary>
        /// Held as a string, not as a bool.
        /// </summary>
        string IsUpdateEnabled { get; set; }
        IParameterUpdate ParameterUpdate { get; }
        string Path { get; set; }
        string Transform { get; set; }
        List<string> Ids { get; set; }
        bool IOMapping { get; }
        /// <summary>
        /// Each accessor returns success as a bool; the optional string-and-int pairs default to
        /// null when they are left out.
        /// </summary>
        bool GetValue(IDeviceObject deviceObject, out string value, Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null);
        bool GetDefaultValue(IDeviceObject deviceObject, out string value, Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null);
        bool SetValue(IDeviceObject deviceObject, string value, Tuple<string, int> connectorKeyPair = null, Tuple<string, int> idKeyPair = null, Tuple<string, int> pathKeyPair = null);
    }
}

/*
 * Copies IEC variable bindings from the function block instances of a source device to those of a
 * target device. Each device's required libraries are gathered into a dictionary keyed by
 * connector interface and library name. Only keys found on both devices are paired. Within a pair,
 * instances are matched by position and copied only where their FB names agree.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Module;
using PELTELOR.ElreVia.CoreAppForce;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// IEC变量映射转换
    /// </summary>
    public class IECVariableMappingConverter
    {
        private static IECVariableMappingConverter _instance;

        /// <summary>
        /// Created on first access and reused after that; the class keeps no state, so one shared
        /// object serves every call.
        /// </summary>
        internal static IECVariableMappingConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IECVariableMappingConverter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 将源设备对象所在连接器中Lib里变量映射传送给目标设备对象对应连接器中实例中变量映射
        /// </summary>
        protected internal void Convert(IDeviceObject sourceDeviceObj, IDeviceObject targetDeviceObj)
        {
            Dictionary<string, IRequiredLib> sourceRequiredLibs = GetRequiredLibs(sourceDeviceObj);
            Dictionary<string, IRequiredLib> targetRequiredLibs = GetRequiredLibs(targetDeviceObj);
            // Keys present on only one device are skipped, so target libraries with no source
            // counterpart keep their variables.
            foreach (var itemKey in targetRequiredLibs.Keys)
            {
                if (sourceRequiredLibs.ContainsKey(itemKey))
                {
                    Convert(sourceRequiredLibs[itemKey], targetRequiredLibs[itemKey]);
                }
            }
        }

        private Dictionary<string, IRequiredLib> GetRequiredLibs(IDeviceObject deviceObject)
        {
            Dictionary<string, IRequiredLib> requiredLibs = new Dictionary<string, IRequiredLib>();
            // Connectors are walked in the order the device returns them, which decides the winner
            // when two connectors produce the same key.
            foreach (IConnector2 connector in deviceObject.Connectors)
            {
                foreach (IRequiredLib requiredLib in connector.DriverInfo.RequiredLibs)
                {
                    // For example, interface "A" with library "L" gives the key "A.L". If the same
                    // key occurs twice, the first library found is kept.
                    string key = connector.Interface + "." + requiredLib.LibName;
                    if (!requiredLibs.ContainsKey(key))
                    {
                        requiredLibs.Add(key, requiredLib);
                    }
                }
            }
            return requiredLibs;
        }

        private void Convert(IRequiredLib sourceLib, IRequiredLib targetLib)
        {
            // Instances are paired by position up to the shorter list; with 3 source and 2 target
            // instances, only indices 0 and 1 are visited.
            for (int i = 0; i < sourceLib.FbInstances.Count && i < targetLib.FbInstances.Count; i++)
            {
                IFbInstance sourceInstance = sourceLib.FbInstances[i];
                IFbInstance targetInstance = targetLib.FbInstances[i];
                // string.Equals here is an ordinal, case-sensitive comparison, so "Fb1" and "FB1"
                // do not match and that target instance is left unchanged.
                if (string.Equals(sourceInstance.FbName, targetInstance.FbName))
                {
                    targetInstance.Instance.Variable = sourceInstance.Instance.Variable;
                }
            }
        }
    }
}

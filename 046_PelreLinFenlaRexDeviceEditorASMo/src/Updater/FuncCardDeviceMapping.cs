#pragma warning disable 1591

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Updater
{
    using System.Collections.Generic;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf;
    using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;

    /// <summary>
    /// Function card device mapping manager.
    /// </summary>
    [TypeGuid("{E9DDF2E9-10C3-47F5-A5DD-1E19FDFDEBF0}")]
    internal class FuncCardDeviceMapping : IDeviceMapping
    {
        /// <summary>
        /// Get whether target device is mapping with source device.
        /// </summary>
        /// <param name="targetDeviceObj">Target device object.</param>
        /// <param name="targetConnectorName">Target connector name.</param>
        /// <returns>Return <see cref="MatchCode" />.</returns>
        public virtual MatchCode GetMatch(IDeviceObject5 targetDeviceObj, string targetConnectorName)
        {
            // Any of the three serial card types is accepted as a replacement target for another.
            if (!EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F232") &&
                !EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F422") &&
                !EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F485"))
            {
                return MatchCode.Unknown;
            }

            return MatchCode.Special;
        }

        /// <summary>
        /// Assign source device for the class.
        /// </summary>
        /// <param name="sourceDeviceObj">Source device object.</param>
        /// <param name="sourceConnectorName">Source connector name.</param>
        /// <returns>Returns if source device init is success.</returns>
        public virtual bool InitSourceDevice(IDeviceObject5 sourceDeviceObj, string sourceConnectorName)
        {
            // Source devices outside these three types are refused, so this mapping only handles
            // serial card to serial card replacement.
            return EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F232") ||
                   EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F422") ||
                   EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F485");
        }

        /// <summary>
        /// Return whether parameter is convertible.
        /// </summary>
        /// <param name="sourceParam">Source parameter.</param>
        /// <param name="targetParam">Target parameter.</param>
        /// <returns>True if is converatble.</returns>
        public virtual bool IsConvertible(IParameter sourceParam, IParameter targetParam)
        {
            // Every parameter pair is reported convertible; no per-parameter mapping is supplied
            // below.
            return true;
        }

        /// <summary>
        /// Convert all parameters milestone information.
        /// </summary>
        /// <param name="targetParam"> Target parameter device conversion. </param>
        /// <param name="sourceParameterSet"> Source parameter collection. </param>
        /// <param name="paramMappingList"> Output parameter conversion list </param>
        /// <returns> Boolean value indicating the converting is a success or not. </returns>
        public virtual bool TryGetMappingParameters(
            IParameter targetParam,
            
            IParameterSet sourceParameterSet, 
            out IList<ParameterMapping> paramMappingList)
        {
            // No custom mapping list is provided, so the output is null and the caller gets false.
            paramMappingList = null;
            return false;
        }
    }
}

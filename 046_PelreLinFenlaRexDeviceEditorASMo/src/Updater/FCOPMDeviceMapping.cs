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
    /// FCOPM device mapping manager.
    /// </summary>
    [TypeGuid("{80693B4F-2D3A-4631-8C22-8FE46CC371EA}")]
    internal class FCOPMDeviceMapping : FuncCardDeviceMapping
    {
        /// <summary>
        /// Set by InitSourceDevice; GetMatch depends on it, so InitSourceDevice must run first for
        /// the same source.
        /// </summary>
        private bool _isFCOPMFucntinCard;

        public override MatchCode GetMatch(IDeviceObject5 targetDeviceObj, string targetConnectorName)
        {
            // An FCOPM source may be replaced by any of the three serial card types, and a serial
            // card source only by an FCOPM, so the mapping works across the two groups in both
            // directions.
            if (this._isFCOPMFucntinCard)
            {
                if (!EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F232") &&
                !EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F422") &&
                !EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_F485"))
                {
                    return MatchCode.Unknown;
                }
                return MatchCode.Special;
            }
            else
            {
                // The source here was one of the serial card types, or init was never called,
                // since the field then stays false.
                if (!EditorConfigData.Instance.ConfigData.CanMatchDevice(targetDeviceObj.DeviceIdentification, "AS_FCOPM"))
                {
                    return MatchCode.Unknown;
                }
                return MatchCode.Special;
            }
        }

        /// <summary>
        /// Assign source device for the class.
        /// </summary>
        /// <param name="sourceDeviceObj">Source device object.</param>
        /// <param name="sourceConnectorName">Source connector name.</param>
        /// <returns>Returns if source device init is success.</returns>
        public override bool InitSourceDevice(IDeviceObject5 sourceDeviceObj, string sourceConnectorName)
        {
            if (EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F232") ||
                   EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F422") ||
                   EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_F485"))
            {
                // The serial card types are checked first, so a device that matches both groups is
                // treated as a serial card.
                this._isFCOPMFucntinCard = false;
                return true;
            }
            else if (EditorConfigData.Instance.ConfigData.CanMatchDevice(sourceDeviceObj.DeviceIdentification, "AS_FCOPM"))
            {
                this._isFCOPMFucntinCard = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return whether parameter is convertible.
        /// </summary>
        /// <param name="sourceParam">Source parameter.</param>
        /// <param name="targetParam">Target parameter.</param>
        /// <returns>True if is converatble.</returns>
        public override bool IsConvertible(IParameter sourceParam, IParameter targetParam)
        {
            // Unlike the base class, no parameter pair is convertible between the FCOPM and the
            // serial card groups.
            return false;
        }

        /// <summary>
        /// Convert all parameters milestone information.
        /// </summary>
        /// <param name="targetParam"> Target parameter device conversion. </param>
        /// <param name="sourceParameterSet"> Source parameter collection. </param>
        /// <param name="paramMappingList"> Output parameter conversion list </param>
        /// <returns> Boolean value indicating the converting is a success or not. </returns>
        public override bool TryGetMappingParameters(
            IParameter targetParam,
            
            IParameterSet sourceParameterSet,
            out IList<ParameterMapping> paramMappingList)
        {
            paramMappingList = null;
            return false;
        }
    }
}

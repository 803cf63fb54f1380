/*
 * Adds four pulse-output axes to the extended parser. It lists each axis's limit and home inputs,
 * routes pin lookups for PO0–PO3 through the PO-axis mapping, and maps Po functions to
 * PulseOutputAxis2. Everything else is deferred to the base class. The config passed in is kept in
 * _config.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class HsioConfigParser4 : HsioConfigParserEx
    {
        #region Constructors

        public HsioConfigParser4(IDeviceObject hsioDevObj, IConnectorContext connectorContext,
         IHighSpeedIOConfig2 config) : base(hsioDevObj, connectorContext)
        {
            _config = config;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lists four identifiers per axis for axes 0–3 (positive, negative, Z phase and home
        /// switch), 16 in all, grouped by axis.
        /// </summary>
        public override IList<string> GetPoInputLimitSettingIdentifier()
        {
            return new List<string>()
            {
                "Po_0_Positive",
                "Po_0_Negative",
                "Po_0_ZPhase",
                "Po_0_HomeSwitch",
                "Po_1_Positive",
                "Po_1_Negative",
                "Po_1_ZPhase",
                "Po_1_HomeSwitch",
                "Po_2_Positive",
                "Po_2_Negative",
                "Po_2_ZPhase",
                "Po_2_HomeSwitch",
                "Po_3_Positive",
                "Po_3_Negative",
                "Po_3_ZPhase",
                "Po_3_HomeSwitch"
            };
        }

        /// <summary>
        /// Only the four PO axis types take the PO-axis mapping; all other types keep the base
        /// behaviour.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.PO0:
                case LogicalChannelType.PO1:
                case LogicalChannelType.PO2:
                case LogicalChannelType.PO3:
                    return GetPhysicalChannelId4PoAxis(type, logicalChanId);
                default:
                    return base.GetPhysicalChannelId(type, logicalChanId);
            }
        }

        /// <summary>
        /// An unparseable identifier returns null before the base is consulted, and Po functions
        /// use PulseOutputAxis2.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int logicalChannelId;
            bool autoGen;
            if (!TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out logicalChannelId, out autoGen))
            {
                return null;
            }
            if (type == LogicalFunctionType.Po)
            {
                return typeof(PulseOutputAxis2);
            }
            return base.GetLogicalFunctionClassType(functionIdentifier);
        }


        #endregion

    }
}

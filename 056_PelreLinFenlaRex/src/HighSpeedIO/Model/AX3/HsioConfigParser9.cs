/*
 * Describes a minimal built-in IO layout of one digital input and two outputs for the high-speed
 * IO editor. It builds its physical channels itself instead of taking them from the base parser.
 * Only the interrupt function is offered, and only digital input channels have a group id.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class HsioConfigParser9 : HsioConfigParserBase
    {
        /// <summary>
        /// Pin counts that size GetPhysicalChannels; output ids start after the INPUT_PIN_CNT
        /// inputs.
        /// </summary>
        protected const int INPUT_PIN_CNT = 1;
        protected const int OUTPUT_PIN_CNT = 2;

        public HsioConfigParser9(IDeviceObject hsioDevObj, IConnectorContext connectorContext)
            : base(hsioDevObj, connectorContext)
        {
        }

        /// <summary>
        /// Null or empty ids give null before the base lookup.
        /// </summary>
        public override Type GetEditorPageClassType(string pageIdentifier)
        {
            if (string.IsNullOrEmpty(pageIdentifier))
            {
                return null;
            }

            return base.GetEditorPageClassType(pageIdentifier);
        }

        /// <summary>
        /// Digital inputs form group 1; every other type throws ArgumentException.
        /// </summary>
        public override int GetGroupId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                case LogicalChannelType.DigitalInput: // 1 * 2^2
                    return 1;
                default:
                    throw new ArgumentException("type");
            }
        }

        public override IList<IPhysicalChannel> GetPhysicalChannels(IHighSpeedIOConfig hsioCfg)
        {
            var ret = new List<IPhysicalChannel>();  
            
            // Digital inputs
            for (int i = 0; i < INPUT_PIN_CNT; i++)
            {
                var flags = LogicalChannelType.DigitalInput;

                // Ids run over all pins: the inputs first, then the outputs after them.
                var ch1 = new AXPhysicalChannel(i, 1, i, IOType.Input, hsioCfg);
                ch1.SetAcceptableType(flags);
                ret.Add(ch1);
            }

            // Digital Outputs
            for (int i = 0; i < OUTPUT_PIN_CNT; i++)
            {
                // Outputs carry no logical channel type flags.
                var flags = LogicalChannelType.None;

                var ch1 = new AXPhysicalChannel(INPUT_PIN_CNT + i, 1, i, IOType.Output, hsioCfg);
                ch1.SetAcceptableType(flags);
                ret.Add(ch1);
            }
            return ret;
        }

        /// <summary>
        /// Every type maps straight to its logical channel id, e.g. logical 0 is physical 0.
        /// </summary>
        public override int GetPhysicalChannelId(LogicalChannelType type, int logicalChanId)
        {
            switch (type)
            {
                default:
                    return logicalChanId;
            }
        }

        public override IList<string> GetLogicalFunctionIdentifier()
        {
            return new List<string>()
            {
                // AX-8xx built-in IO uses the same as DS-506
                "Interrupt0_FunctionEnable",     // 0
            };
        }

        /// <summary>
        /// Returns Interrupt only for an id that parses and names an interrupt function; everything
        /// else gives null.
        /// </summary>
        public override Type GetLogicalFunctionClassType(string functionIdentifier)
        {
            LogicalFunctionType type;
            int count;
            bool isPrimaryFunction;
            if (this.TryParseLogicalFunctionIdentifier(functionIdentifier, out type, out count, out isPrimaryFunction) && type == LogicalFunctionType.Interrupt)
            {
                return typeof(Interrupt);
            }
            return null;
        }
    }
}

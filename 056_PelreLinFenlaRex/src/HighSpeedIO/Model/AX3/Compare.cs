/*
 * Models a compare function that owns a coincident-output subcomponent and a CompareHelper, both
 * tied to this function's channel id. On enable or disable, the pin selection is passed to
 * CapCmpHelper along with the valid physical channel that has the lowest id, and only then does
 * the base class handle the change. It may be enabled only while it is already enabled, or when
 * the helper allows it and the capture function on the same channel exists and is disabled.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using Sdk.ConfigurableComponent;
    using System;
    using System.Linq;

    public class Compare : DeviceBasedLogicalFunction
    {
        private readonly CoincidentOutput _coincidentOutput;

        internal readonly CompareHelper CmpHelper;

        public Compare(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            if (hsioCfg == null)
            {
                throw new ArgumentNullException("hsioCfg");
            }

            // The coincident output is placed in the group that the parser assigns to Compare
            // channels with this channel id.
            var groupId = hsioCfg.ConfigParser.GetGroupId(LogicalChannelType.Compare, ChannelId);
            _coincidentOutput = new CoincidentOutput(hsioCfg, functionIdentifier, groupId, this);
            _subComponents.Add("CoincidentOutput", _coincidentOutput);
            CmpHelper = new CompareHelper(hsioCfg, ChannelId);
        }

        public int CoincidentOutput
        {
            get { return _coincidentOutput.Value; }
            set { _coincidentOutput.Value = value; }
        }

        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            // FirstOrDefault yields null when no valid physical channel exists, so the pin
            // selection is made with a null peer.
            var peerPhys = GetValidPhysicalChannels().OrderBy(chan => chan.ChannelId).FirstOrDefault();
            CapCmpHelper.SetPinSelection(_coincidentOutput, peerPhys, newValue, isCommitted);
            base.OnChanged(newValue, oriValue, isCommitted);
        }

        public override bool CanEnable
        {
            get
            {
                // An enabled compare always reports true, so it can stay on.
                if (Value)
                {
                    return true;
                }

                if (CmpHelper.CanEnable(Value))
                {
                    // If no capture function shares this channel, the result is false.
                    var captures = _highSpeedIOCfg.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.Cap && func.ChannelId == _channelId);
                    if (captures.Any())
                    {
                        return !captures.First().Enabled;
                    }
                }

                return false;
            }
        }
    }
}

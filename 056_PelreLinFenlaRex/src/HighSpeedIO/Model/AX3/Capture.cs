/*
 * Models a capture function whose external trigger input is an integer setting bound to a physical
 * input channel. ExternalTrigger is a sub-component owned by a DeviceBasedLogicalFunction parent.
 * When its value changes, it rebinds the parent's first logical channel to the input channel with
 * that number in the trigger's group, and on commit it asks the parent to reload. Capture and
 * Capture2 each create one trigger in their constructor and expose it as an int property. Whenever
 * their enabled state changes, they pass the trigger and their lowest-numbered valid physical
 * channel to CapCmpHelper. The two classes differ in how CanEnable decides availability and in
 * which physical channels count as valid.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO.AX3.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// A component that holds the external trigger input of a capture function
    /// </summary>
    public class ExternalTrigger : IntComponent
    {
        private const int CONNECTOR_ID = 0;
        private const int PARAMETER_ID = 0x0A;
        /// <summary>
        /// Function that owns this trigger; its logical channels and its physical-channel lookup
        /// drive OnChanged.
        /// </summary>
        protected DeviceBasedLogicalFunction _parent;
        protected IHighSpeedIOConfig _hsioCfg;
        private readonly int _groupId;

        #region Constructors
        /// <summary>
        /// Initialize class ExternalTrigger
        /// </summary>
        /// <param name="hsioCfg">An object which implements IHighSpeedIOConfig interface</param>
        /// <param name="devObjIdentifier">the one which can mapping to the connector name in XML</param>
        /// <param name="groupId">the group of the physical input channels</param>
        /// <param name="parent">A logical function which DeviceBasedLogicalFunction is supported</param>
        public ExternalTrigger(IHighSpeedIOConfig hsioCfg, string devObjIdentifier, int groupId, DeviceBasedLogicalFunction parent)
            : base(new ConnectorParameterProvider(hsioCfg, devObjIdentifier, CONNECTOR_ID, PARAMETER_ID))
        {
            _parent = parent;
            // Starts at -1 before any configured value is loaded.
            _value = -1;
            _hsioCfg = hsioCfg;
            _groupId = groupId;
        }
        #endregion

        public override void OnChanged(int newValue, int oriValue, bool isCommitted)
        {
            var logicChannel = _parent.LogicalChannels.FirstOrDefault();
            // With no logical channel on the parent there is nothing to rebind, so the change is
            // ignored, including the reload notification.
            if( logicChannel == null)
            {
                return;
            }
            // The trigger value is used as the channel number within _groupId, so value 3 in group
            // 1 asks the parent for input channel 3 of group 1.
            var newPhysicalChannel = _parent.GetPhysicalChannel(IOType.Input, _groupId, newValue);
            logicChannel.UpdateBinding(newPhysicalChannel);
            // Only committed changes ask the parent to reload; uncommitted edits just update the
            // binding.
            if( isCommitted )
            {
                _parent.NotifyReloadEvent();
            }
        }
    }

    /// <summary>
    /// A class that provides all capture function operations
    /// </summary>
    public class Capture : DeviceBasedLogicalFunction
    {
        public Capture(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
                                                 : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            if (hsioCfg == null)
            {
                throw new ArgumentNullException(nameof(hsioCfg));
            }

            // The group comes from the parser for this function's ChannelId, which the base
            // constructor has already set, so the trigger resolves inputs only within that group.
            var groupId = hsioCfg.ConfigParser.GetGroupId(LogicalChannelType.Capture, this.ChannelId);
            _externalTrigger = new ExternalTrigger(hsioCfg, functionIdentifier, groupId, this);
            _subComponents.Add(nameof(ExternalTrigger), _externalTrigger);
            CaptureHelper = new CaptureHelper(hsioCfg, ChannelId);
        }

        public int ExternalTrigger
        {
            get { return _externalTrigger.Value; }
            set { _externalTrigger.Value = value; }
        }

        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            // Picks the valid physical channel with the smallest ChannelId, or null when there is
            // none; pin selection runs before the base handles the new enabled state.
            var firstPhyChannel = GetValidPhysicalChannels().OrderBy(chan => chan.ChannelId).FirstOrDefault();
            CapCmpHelper.SetPinSelection(_externalTrigger, firstPhyChannel, newValue, isCommitted);
            base.OnChanged(newValue, oriValue, isCommitted);
        }

        public override bool CanEnable
        {
            get
            {
                // An already enabled function always reports that it can be enabled.
                if (Value)
                {
                    return true;
                }
                // Otherwise the helper must allow enabling and the first Cap-type function on the
                // same channel must currently be disabled; if there is no such function the result
                // is false.
                if (CaptureHelper.CanEnable(this.Value))
                {
                    var captureFuncs = _highSpeedIOCfg.LogicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.Cap && func.ChannelId == _channelId);
                    if (captureFuncs.Any())
                    {
                        return !captureFuncs.First().Enabled;
                    }
                }
                return false;
            }
        }
        private readonly ExternalTrigger _externalTrigger;
        /// <summary>
        /// Built from the config and ChannelId in the constructor; only CanEnable consults it here.
        /// </summary>
        internal readonly CaptureHelper CaptureHelper;
    }

    public class Capture2 : DeviceBasedLogicalFunction
    {
        public Capture2(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
                                                 : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            if (hsioCfg == null)
            {
                throw new ArgumentNullException(nameof(hsioCfg));
            }

            var groupId = hsioCfg.ConfigParser.GetGroupId(LogicalChannelType.Capture, this.ChannelId);
            _externalTrigger = new ExternalTrigger(hsioCfg, functionIdentifier, groupId, this);
            _subComponents.Add(nameof(ExternalTrigger), _externalTrigger);
            CaptureHelper = new CaptureHelper(hsioCfg, ChannelId);
        }

        public int ExternalTrigger
        {
            get { return _externalTrigger.Value; }
            set { _externalTrigger.Value = value; }
        }

        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            // Because GetValidPhysicalChannels is overridden below, the chosen channel can only be
            // one whose ChannelId equals this function's.
            var firstPhyChannel = GetValidPhysicalChannels().OrderBy(chan => chan.ChannelId).FirstOrDefault();
            CapCmpHelper.SetPinSelection(_externalTrigger, firstPhyChannel, newValue, isCommitted);
            base.OnChanged(newValue, oriValue, isCommitted);
        }

        public override bool CanEnable
        {
            get
            {
                if (Value)
                {
                    return true;
                }

                var groupId = _highSpeedIOCfg.ConfigParser.GetGroupId(LogicalChannelType.Capture, this.ChannelId);
        
                // Candidates are input channels in this function's capture group that accept
                // Capture and carry the same ChannelId as the function.
                var phyChannels = _highSpeedIOCfg.PhysicalChannels.Where(physicalChannel =>
                {
                    if (physicalChannel.ChannelType.Equals(IOType.Input)
                    && physicalChannel.GroupId.Equals(groupId) 
                    && physicalChannel.IsValidType(LogicalChannelType.Capture))
                    {
                       return physicalChannel.ChannelId == ChannelId;
                    }
                    return false;
                });
                // With no matching input there is no pin to use, so enabling is refused.
                if(!phyChannels.Any())
                {
                    return false;
                }

                // if all of channel is occupied, cap can't be enabled
                if (phyChannels.All((channel) => channel.IsOccupied))
                {
                    return false;
                }

                // if device node exist, return false
                return !FindDeviceNode(ChannelId);
            }
        }

        /// <summary>
        /// Looks for a device node under ParentNode for this DeviceId and channel; CanEnable
        /// refuses enabling when one is found.
        /// </summary>
        protected override bool FindDeviceNode(int channelId)
        {
            return Utilities.FindNodeByObjectId(ParentNode, DeviceId, channelId, 0x00, 0x01);
        }
        /// <summary>
        /// Narrows the base list to channels with this function's own ChannelId, which also limits
        /// the pin chosen in OnChanged.
        /// </summary>
        public override IList<IPhysicalChannel> GetValidPhysicalChannels()
        {
            return base.GetValidPhysicalChannels().Where(chan => chan.ChannelId == ChannelId).ToList();
        }

        private readonly ExternalTrigger _externalTrigger;
        internal readonly CaptureHelper CaptureHelper;
    }
}

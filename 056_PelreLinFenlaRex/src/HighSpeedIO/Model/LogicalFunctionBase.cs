/*
 * Base model for one high-speed IO logical function: a boolean enabled flag that binds its logical
 * channels to physical channels. The function identifier is parsed once into a function type and
 * channel id, which also define equality. The shared config object supplies the parser, the
 * physical channel list and the event messenger. Changing the value rebinds each logical channel
 * to its peer physical channel, or unbinds it when disabled. Committed changes then broadcast a
 * reload. While the enabling flag is set, reloads that are not forced are suppressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class LogicalFunctionBase : BoolComponent, ILogicalFunction
    {
        protected IHighSpeedIOConfig _highSpeedIOCfg;
        protected string _functionIdentifier;
        protected readonly LogicalFunctionType _functionType;
        /// <summary>
        /// Together with _functionType, this is parsed from the identifier and serves as both
        /// identity and default device position.
        /// </summary>
        protected readonly int _channelId;
        protected IList<ILogicalChannel> _logicalChannels;
        protected DeviceObjectInfo _deviceObjInfo;
        /// <summary>
        /// Set through SetEnableFlag; while true, NotifyReloadEvent only sends when forced.
        /// </summary>
        protected bool _isEnabling = false;

        /// <summary>
        /// The parameter provider is keyed by the HighSpeedIoCfgBase type name plus paramId and
        /// elementPath. _subComponents must exist before anything can load sub-components.
        /// </summary>
        public LogicalFunctionBase(IHighSpeedIOConfig hsioCfg, string functionIdentifier, int paramId, string elementPath)
            : base(new DeviceParameterProvider(hsioCfg, typeof(HighSpeedIoCfgBase).Name, paramId, elementPath))
        {
            this._highSpeedIOCfg = hsioCfg;
            this._functionIdentifier = functionIdentifier;

            _subComponents = new Dictionary<string, IConfigurableComponent>();

            bool functionEnabled;
            // The parse result and the enabled flag are discarded; only the type and channel id
            // are kept.
            _highSpeedIOCfg.ConfigParser.TryParseLogicalFunctionIdentifier(functionIdentifier, out _functionType, out _channelId, out functionEnabled);
            // Runs after the config and type fields are set, because the parser receives this
            // object while creating the channels.
            InitializeLogicalChannels();
        }

        private void InitializeLogicalChannels()
        {
            _logicalChannels = _highSpeedIOCfg.ConfigParser.CreateLogicalComponents(this, _highSpeedIOCfg.PhysicalChannels);
        }

        #region ILogicalFunction Members

        public string FunctionIdentifier
        {
            get { return _functionIdentifier; }
        }

        public string VisibleName
        {
            get { return _highSpeedIOCfg.ConfigParser.GetLogicalFunctionName(_functionType, _channelId, LogicalChannels); }
        }

        public string DeviceDefaultName
        {
            get { return _highSpeedIOCfg.ConfigParser.GetDeviceDefaultName(_functionType, _channelId, LogicalChannels); }
        }

        public LogicalFunctionType FunctionType
        {
            get { return _functionType; }
        }

        public virtual IDeviceObjectInfo DeviceObjectInfo
        {
            get
            {
                // Built on first access from the parser and FunctionType, then reused.
                _deviceObjInfo = _deviceObjInfo ?? new DeviceObjectInfo(_highSpeedIOCfg.ConfigParser, FunctionType);
                return _deviceObjInfo;
            }
        }

        public IList<ILogicalChannel> LogicalChannels
        {
            get { return _logicalChannels; }
        }

        public int ChannelId
        {
            get { return _channelId; }
        }

        public virtual int GetValidPosition(int? defaultPosition)
        {
            return _channelId;
        }

        /// <summary>
        /// Get or set the value of whether the current function is enabled
        /// </summary>
        public bool Enabled
        {
            get { return this.Value; }
            set { this.Value = value; }
        }

        /// <summary>
        /// Determines whether the value could be set to true
        /// </summary>
        public virtual bool CanEnable
        {
            // An already enabled function reports true without asking the parser.
            get { return Enabled || _highSpeedIOCfg.ConfigParser.CanEnable(this, _highSpeedIOCfg.PhysicalChannels); }
        }

        public void SetEnableFlag(bool start)
        {
            _isEnabling = start;
        }

        public virtual IList<IPhysicalChannel> GetValidPhysicalChannels()
        {
            List<IPhysicalChannel> result = new List<IPhysicalChannel>();

            // Gathers the candidate physical channels for every logical channel into one flat
            // list. A logical channel with no matches adds nothing.
            foreach (var functionOwner in LogicalChannels)
            {
                var matchedPhysicals = _highSpeedIOCfg.ConfigParser.FindPhysicalChannels(functionOwner, _highSpeedIOCfg.PhysicalChannels);
                if (matchedPhysicals != null && matchedPhysicals.Any())
                {
                    var potentialList = GetPotentialChannels(matchedPhysicals, functionOwner);
                    if (potentialList.Any())
                    {
                        result.AddRange(potentialList);
                    }
                }
            }

            return result;
        }

        protected virtual IList<IPhysicalChannel> GetPotentialChannels(IList<IPhysicalChannel> physicalChannels, ILogicalChannel logicalChannel)
        {
            IList<IPhysicalChannel> result = new List<IPhysicalChannel>();
            // A null or empty input gives an empty list rather than null.
            if (physicalChannels == null || !physicalChannels.Any())
            {
                return result;
            }

            foreach (var matchedPhysicalChannel in physicalChannels)
            {
                // Free physical channels are always candidates.
                if (!matchedPhysicalChannel.IsOccupied)
                {
                    result.Add(matchedPhysicalChannel);
                    continue;
                }

                // 对AuxAI和TempAI功能，物理通道模块存在两个功能通道，但只有一个物理通道
                // 物理通道同时绑定两个功能通道，故使用strobe时，会出现该物理通道被占用的情况（占用者为自身）
                if (matchedPhysicalChannel.Owner.Contains(logicalChannel)
                    || matchedPhysicalChannel.Owner.All(item => item.Type.Equals(LogicalChannelType.AuxAIChannel)
                                                                || item.Type.Equals(LogicalChannelType.TempAIChannel)))
                {
                    result.Add(matchedPhysicalChannel);
                }
            }

            return result;
        }

        public virtual IPhysicalChannel GetPhysicalChannel(IOType chanType, int groupId, int chanId)
        {
            var candidates = _highSpeedIOCfg.PhysicalChannels.Where(
                chan => (chan.ChannelType == chanType)
                        && (chan.GroupId == groupId)
                        && (chan.ChannelId == chanId)
            );
            // Returns the first channel matching type, group and channel id, or null when none
            // match.
            return candidates.Any() ? candidates.First() : null;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Any two LogicalFunctionBase instances with the same ChannelId and FunctionType are
        /// equal, regardless of identifier or other state.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            LogicalFunctionBase objAsPoint = obj as LogicalFunctionBase;
            if (objAsPoint == null)
                return false;

            if (objAsPoint.ChannelId != this.ChannelId)
            {
                return false;
            }

            if (objAsPoint.FunctionType != this.FunctionType)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Example: channel 3 with a type whose value is 2 gives 3002. Equal objects share both
            // fields, so their hash codes match.
            return this._channelId * 1000 + (int)this._functionType;
        }

        public override void OnChanged(bool newValue, bool oriValue, bool isCommitted)
        {
            // Bindings are updated for every change. A reload is broadcast only on commit, and it
            // is forced so an active enabling flag does not block it.
            OnChanged(newValue, oriValue);
            if (isCommitted)
            {
                NotifyReloadEvent(true);
            }
        }

        public void OnChanged(bool newValue, bool oriValue)
        {
            if (_logicalChannels == null)
            {
                return;
            }

            foreach (var logicalChannel in _logicalChannels)
            {
                // 对LogicalFunction的对象赋值，实际上是赋值到与之绑定的物理通道的对应对象上
                IPhysicalChannel peerPhysicalChannel = null;
                // When enabling, each logical channel binds to its peer. If no peer exists, it is
                // skipped and its current binding is left as is. When disabling,
                // peerPhysicalChannel stays null, so every channel is unbound.
                if (newValue)
                {
                    peerPhysicalChannel = _highSpeedIOCfg.GetPeerPhysicalChannel(logicalChannel);
                    if (peerPhysicalChannel == null)
                    {
                        continue;
                    }
                }

                logicalChannel.UpdateBinding(peerPhysicalChannel);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load all configuration data from ProjectFile to the internal data structure
        /// </summary>
        /// <returns>True if the component is Gettins data successfully, or else false</returns>
        public bool LoadConfiguration()
        {
            return LoadConfigData();
        }        

        public void NotifyBindingChangeEvent()
        {
            _highSpeedIOCfg.EventMessenger.Send<ILogicalFunction>(this, _highSpeedIOCfg.EventMessenger.LogicalFunctionBindingChanged);
        }

        public void NotifyReloadEvent()
        {
            NotifyReloadEvent(false);
        }

        public void NotifyReloadEvent(bool forceNotify)
        {
            // Suppresses reloads during an enabling sequence unless the caller forces one, as the
            // committed OnChanged does.
            if (_isEnabling && !forceNotify)
            {
                return;
            }

            _highSpeedIOCfg.EventMessenger.Send(new ReloadEventArgs(_highSpeedIOCfg), _highSpeedIOCfg.EventMessenger.ReloadEventToken);
        }

        #endregion
    }
}

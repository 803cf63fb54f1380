/*
 * Represents a logical channel identified by id and type. Both of its names come from the parser.
 * UpdateBinding binds it to at most one physical channel and registers it as that channel's owner,
 * releasing any earlier binding first.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class LogicalChannel : ILogicalChannel
    {
        private IPhysicalChannel _physicalChannel;

        private readonly IConfigurationParser _configParser;

        public LogicalChannel(IConfigurationParser parser, int logicChanId, LogicalChannelType type)
        {
            _configParser = parser;

            ChannelId = logicChanId;
            Type = type;
        }

        #region IChannel
        public int ChannelId { get; private set; }

        public string Name
        {
            // Passes the bound physical channel to the parser, which is null while the channel is
            // unbound.
            get { return _configParser.GetPhysicalChannelName(Type, ChannelId, _physicalChannel); }
        }

        public LogicalChannelType Type { get; private set; }

        public string LogicalName
        {
            get { return _configParser.GetLogicalChannelName(Type, ChannelId); }
        }

        public IOType ChannelType { get; private set; }
        #endregion IChannel

        public void UpdateBinding(IPhysicalChannel physicalChan)
        {
            // Rebinding to the same channel does nothing, so the owner is not removed and then
            // added again.
            if (physicalChan == _physicalChannel)
                return;

            if (_physicalChannel != null)
                _physicalChannel.RemoveOwner(this);

            _physicalChannel = null;

            // The binding is kept only if the physical channel accepts this owner. If it refuses,
            // for example because it is already occupied, the logical channel is left unbound.
            // Passing null simply unbinds.
            if (physicalChan != null && physicalChan.AddOwner(this))
                _physicalChannel = physicalChan;
        }

        /// <summary>
        /// Equality uses id and type only, matching the hash below.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as ILogicalChannel;
            if (item == null)
                return false;
            if (ChannelId != item.ChannelId)
                return false;
            if (Type != item.Type)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Id 3 with (int)Type = v hashes to 3000 + 10*v.
            int hashcode = ChannelId * 1000 + (int)Type * 10;
            return hashcode;
        }
    }
}

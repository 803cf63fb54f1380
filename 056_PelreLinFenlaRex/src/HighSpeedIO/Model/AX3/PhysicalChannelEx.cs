/*
 * Physical channel types that name pins as IX or QX byte.bit addresses and control which logical
 * channels may share a pin. AXPhysicalChannel derives the name from the channel number, labels the
 * pin after its first owner, and limits owners per type. AX3PhysicalChannel changes only the
 * naming, by group; AX5PhysicalChannel changes only the display name. A name is kept in _name once
 * it is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class AXPhysicalChannel : PhysicalChannel
    {
        /// <summary>每个Byte包含的bit数
        /// </summary>
        protected const int BITS_OF_BYTE = 8;

        public AXPhysicalChannel(int id, int groupId, int channelId, IOType type, IHighSpeedIOConfig hsioCfg)
            : base(id, groupId, channelId, type, hsioCfg)
        { }

        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    if (this.ChannelType.Equals(IOType.Input))
                    {
                        // Eight bits per byte, so channel 11 becomes IX1.3.
                        _name = string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}",
                            "IX", ChannelId / BITS_OF_BYTE, ChannelId % BITS_OF_BYTE);
                    }
                    else
                    {
                        _name = string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}",
                            "QX", ChannelId / BITS_OF_BYTE, ChannelId % BITS_OF_BYTE);
                    }
                }
                return _name;
            }
        }

        /// <summary>物理通道的简称，在编辑器或者IEC变量里面需要显示的简称
        /// </summary>
        public override string LogicalName
        {
            get
            {
                // Only the first owner decides the label. With no owner, or an empty label, the
                // general name is used.
                if (this.Owner.Count > 0)
                {
                    string logicalName = string.Empty;

                    ///获取物理通道的显示名称，针对Cap/Cmp通道绑定的ExtTrigger/Coincidence进行特殊处理
                    if (this.Owner[0].Type.Equals(LogicalChannelType.Capture))
                    {
                        logicalName = "Cap ExternalTrigger";
                    }
                    else if (this.Owner[0].Type.Equals(LogicalChannelType.Compare))
                    {
                        logicalName = "Cmp CoincidentOutput";
                    }
                    else
                    {
                        logicalName = this.Owner[0].LogicalName;
                    }

                    if (!string.IsNullOrEmpty(logicalName))
                    {
                        return logicalName;
                    }
                }
                return GetGeneralName();
            }
        }

        /// <summary>
        /// Types other than Capture and Compare allow one owner per type. Capture and Compare allow
        /// several owners of the same type if their channel ids differ, so several capture or
        /// compare functions can bind one pin.
        /// </summary>
        protected override bool CanAddOwner(ILogicalChannel owner)
        {
            List<ILogicalChannel> currOwners = new List<ILogicalChannel>(this.Owner);

            if (owner.Type != LogicalChannelType.Compare && owner.Type != LogicalChannelType.Capture)
            {
                return !currOwners.Exists(item => item.Type == owner.Type);
            }
            else
            {
                return !currOwners.Exists(item => item.ChannelId == owner.ChannelId && item.Type == owner.Type);
            }
        }
    }

    public class AX3PhysicalChannel : AXPhysicalChannel
    {
        public AX3PhysicalChannel(int id, int groupId, int channelId, IOType type, IHighSpeedIOConfig hsioCfg)
            : base(id, groupId, channelId, type, hsioCfg)
        { }

        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    if (this.ChannelType.Equals(IOType.Input))
                    {
                        // Group 0 pins are addressed as byte 2 with the channel as the bit:
                        // encoder channel 4 gives IX2.4 and SSI clock channel 8 gives IX2.8.
                        if (this.GroupId.Equals(0))
                        {
                            _name = string.Format("{0}{1}.{2}", "IX", 2, ChannelId);
                        }
                        else if (this.GroupId.Equals(1))
                        {
                            _name = string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}",
                                "IX", ChannelId / BITS_OF_BYTE, ChannelId % BITS_OF_BYTE);
                        }
                        else if (this.GroupId.Equals(3))
                        {
                            // Group 3 starts at byte 3, so SSI data channel 0 gives IX3.0.
                            _name = string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}",
                                "IX", 3 + ChannelId / BITS_OF_BYTE, ChannelId % BITS_OF_BYTE);
                        }
                    }
                    else
                    {
                        // Group 0 outputs, the SSI slave clock, use byte 0 with the raw channel,
                        // giving QX0.8. Other groups use byte.bit, so compare output 5 gives
                        // QX0.5.
                        _name = GroupId == 0 ?
                            string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}", "QX", 0, ChannelId) :
                            string.Format(CultureInfo.CurrentCulture, "{0}{1}.{2}", "QX", ChannelId / BITS_OF_BYTE, ChannelId % BITS_OF_BYTE);
                    }
                }
                return _name;
            }
        }
    }

    public class AX5PhysicalChannel : AXPhysicalChannel
    {
        public AX5PhysicalChannel(int id, int groupId, int channelId, IOType type, IHighSpeedIOConfig hsioCfg)
            : base(id, groupId, channelId, type, hsioCfg)
        { }

        /// <summary>
        /// Labels by the raw channel number, such as I3 or Q3; any other IO type shows just the
        /// number.
        /// </summary>
        public override string GetDisplayName()
        {
            string name = ChannelId.ToString(CultureInfo.CurrentCulture);
            switch (this.ChannelType)
            {
                case IOType.Input:
                    name = string.Format("I{0}", this.ChannelId);
                    break;
                case IOType.Output:
                    name = string.Format("Q{0}", this.ChannelId);
                    break;
            }
            return name;
        }
    }
}

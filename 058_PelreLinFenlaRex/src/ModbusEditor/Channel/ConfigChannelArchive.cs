/*
 * Two archive objects hold lists of Modbus channel items and channel init items. Their type GUIDs
 * and serialization names let the lists be stored and restored, and deep duplication copies each
 * item when an archive is duplicated.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    [TypeGuid("{DD41E30A-64A7-430E-8C7B-26C4B7EEE741}")]
    public class ConfigChannelArchive : GenericObject2
    {
        /// <summary>
        /// Serialized under "CopiedItems"; it starts empty, and the setter replaces the whole list.
        /// </summary>
        [DefaultSerialization("CopiedItems")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<IModbusChannelItem> _channelItems = new List<IModbusChannelItem>();

        public List<IModbusChannelItem> ChannelItems
        {
            get { return _channelItems; }
            set { _channelItems = value; }
        }
    }

    [TypeGuid("{CF8963D2-F104-47B1-8310-149D86B927AC}")]
    public class ConfigInitChannelArchive : GenericObject2
    {
        /// <summary>
        /// Same pattern for init items, stored under "CopiedInitItems".
        /// </summary>
        [DefaultSerialization("CopiedInitItems")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public List<IModbusChannelInitItem> _channelInitItems = new List<IModbusChannelInitItem>();

        public List<IModbusChannelInitItem> ChannelInitItems
        {
            get { return _channelInitItems; }
            set { _channelInitItems = value; }
        }
    }
}

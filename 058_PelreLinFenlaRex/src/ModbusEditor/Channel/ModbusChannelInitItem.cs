/*
 * Persists one channel initialization entry: parameter ID, access type, comment, length, default
 * value, line and write offset. Each value is stored under the name in its serialization attribute
 * and deep-copied on duplication. New entries start with init parameter ID 20000,
 * ReadWriteMultipleRegisters and a length of 1. The copy constructor and Clone copy all seven
 * values from any IModbusChannelInitItem.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{C90D908A-3569-441D-8238-1BE70F2FF228}")]
    public class ModbusChannelInitItem : GenericObject2, IModbusChannelInitItem
    {
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("InitParamID")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public uint InitParamID { get; set; } = ChannelConstants.PARAM_ID_FIRST_INIT_ITEM_ID;

        /// <summary>
        /// Stored as InitAccessType rather than AccessType; InitComment and InitWriteOffset also
        /// differ from their property names, so the stored names are not derived from the
        /// properties.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("InitAccessType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public FCAccessType AccessType { get; set; } = FCAccessType.ReadWriteMultipleRegisters;

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("InitComment")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Comment { get; set; } = string.Empty;

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Length")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int Length { get; set; } = 1; //WRITE_SINGLE_ACCESS_TYPE_LENGTH_VALUE

        public ModbusChannelInitItem()
        {

        }

        public ModbusChannelInitItem(IModbusChannelInitItem item)
        {
            Clone(item);
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("DefaultValue")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int DefaultValue { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Line")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int Line { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("InitWriteOffset")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public uint WriteOffset { get; set; }

        /// <summary>
        /// Copies every persisted value, so a new stored property also needs a line here or the
        /// copy constructor will drop it.
        /// </summary>
        public void Clone(IModbusChannelInitItem item)
        {
            InitParamID = item.InitParamID;
            Line = item.Line;
            AccessType = item.AccessType;
            WriteOffset = item.WriteOffset;
            Comment = item.Comment;
            Length = item.Length;
            DefaultValue = item.DefaultValue;
        }
    }
}

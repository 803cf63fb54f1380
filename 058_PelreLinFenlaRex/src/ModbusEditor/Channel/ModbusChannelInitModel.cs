/*
 * Serves as the editable, change-notifying counterpart of a channel init item. It carries the
 * item's seven values plus three found only here: WriteRegisterType, WriteOffsetForUI and
 * IsWriteAccess. Every setter goes through Set from ValidatableObservableObject. IsWriteAccess is
 * never copied; it is recomputed whenever AccessType is assigned, so it follows the access type
 * after construction and after either Clone.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.MVVM;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ModbusChannelInitModel : ValidatableObservableObject, IModbusChannelInitModel
    {
        public ModbusChannelInitModel(IModbusChannelInitItem channelItem)
        {
            Clone(channelItem);
        }

        public ModbusChannelInitModel(IModbusChannelInitModel channelModel)
        {
            Clone(channelModel);
        }
        /// <summary>
        /// Register type for the write address; only the model overload of Clone sets it here.
        /// </summary>
        public RegisterType WriteRegisterType
        {
            get
            {
                return _writeRegisterType;
            }
            set
            {
                Set(ref _writeRegisterType, value);
            }
        }
        public uint InitParamID
        {
            get
            {
                return _initParamID;
            }
            set
            {
                Set(ref _initParamID, value);
            }
        }
        public FCAccessType AccessType
        {
            get
            {
                return _accessType;
            }
            set
            {
                // Runs after the new value is stored and on every assignment, even when AccessType
                // gets its current value again.
                Set(ref _accessType, value);
                IsWriteAccess = FCAccess.Instance.CheckWriteAccess(AccessType);
            }
        }
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                Set(ref _comment, value);
            }
        }
        public int DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                Set(ref _defaultValue, value);
            }
        }
        public int Length
        {
            get
            {
                return _length;
            }
            set
            {
                Set(ref _length, value);
            }
        }
        public int Line
        {
            get
            {
                return _line;
            }
            set
            {
                Set(ref _line, value);
            }
        }
        public uint WriteOffset
        {
            get
            {
                return _writeOffset;
            }
            set
            {
                Set(ref _writeOffset, value);
            }
        }

        /// <summary>
        /// Held apart from WriteOffset; only the model overload of Clone copies it, so a model
        /// built from an item leaves it at 0.
        /// </summary>
        public uint WriteOffsetForUI
        {
            get
            {
                return _writeOffsetForUI;
            }
            set
            {
                Set(ref _writeOffsetForUI, value);
            }
        }
        /// <summary> 
        /// Indicate whether modbus write access type can be selected
        /// </summary>
        public bool IsWriteAccess
        {
            get
            { 
                return _isWriteAccess; 
            }
            set
            {
                Set(ref _isWriteAccess, value);
            }
        }

        private RegisterType _writeRegisterType;
        private uint _initParamID;
        /// <summary>
        /// Defaults match ModbusChannelInitItem, and both constructors overwrite them through
        /// Clone; _isWriteAccess stays false only until that Clone assigns AccessType.
        /// </summary>
        private FCAccessType _accessType = FCAccessType.ReadWriteMultipleRegisters;
        private string _comment = string.Empty;
        private int _defaultValue;
        private int _length = 1; // WRITE_SINGLE_ACCESS_TYPE_LENGTH_VALUE
        private int _line;
        private uint _writeOffset;
        private uint _writeOffsetForUI;
        private bool _isWriteAccess;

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

        /// <summary>
        /// Runs the item overload first, which also recomputes IsWriteAccess, then copies the two
        /// UI-only values; the item overload alone leaves them at their defaults.
        /// </summary>
        public void Clone(IModbusChannelInitModel item)
        {
            Clone((IModbusChannelInitItem)item);
            WriteRegisterType = item.WriteRegisterType;
            WriteOffsetForUI = item.WriteOffsetForUI;
        }
    }
}

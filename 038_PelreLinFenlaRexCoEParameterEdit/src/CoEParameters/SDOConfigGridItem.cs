/*
 * Wraps an SDOItem and its IODItem as one grid row, so that edits in the grid write through to the
 * SDOItem. Most getters read from SDOItem when there is one and otherwise fall back to a backing
 * field. Setters write SDOItem first, then raise change notification, then invoke OnItemChanged.
 * DisplayValue is the edit entry point: scalar input is validated and converted to IEC text before
 * it reaches Value, while array input is stored as comma-separated text and resizes Size. Toggling
 * IsArray rewrites DataType, Value and Size through SetODItemValue.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using GalaSoft.MvvmLight.Command;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// SDO对象
    /// </summary>
    internal class SDOConfigGridItem : BaseConfigGridItem
    {
        /// <summary>
        /// Each comma-separated array element counts as one byte of 8 bits. For example, "1,2,3"
        /// gives 3 * 8 = 24 for Size.
        /// </summary>
        private const int ARRAY_BIT_LEN = 8;

        /// <summary>
        /// 行号
        /// </summary>
        private string _line;

        /// <summary>
        /// 参数
        /// </summary>
        private string _value;

        /// <summary>
        /// 大小
        /// </summary>
        private string _size;

        /// <summary>
        /// 单位
        /// </summary>
        private string _unit;

        /// <summary>
        /// 休止符
        /// </summary>
        private bool _abortWhenError;

        /// <summary>
        /// 跳行符
        /// </summary>
        private bool _jumpLineWhenError;

        /// <summary>
        /// 跳行
        /// </summary>
        private uint _jumpLine;

        /// <summary>
        /// 注释
        /// </summary>
        private string _comment;

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// 是否只读
        /// </summary>
        private bool? _isReadonly;

        /// <summary>
        /// 是否是数组
        /// </summary>
        private bool _isArray;

        /// <summary>
        /// 名称
        /// </summary>
        private string _name;

        /// <summary>
        /// SDO构造
        /// </summary>
        /// <param name="sdoItem"></param>
        /// <param name="odItem"></param>
        public SDOConfigGridItem(SDOItem sdoItem, IODItem odItem)
        {
            // No null check is made here. Several getters tolerate a null SDOItem, but the
            // DisplayValue setter, the IsReadonly setter and SetODItemValue dereference it.
            SDOItem = sdoItem;
            ODItem = odItem;
        }

        /// <summary>
        /// SDO Item
        /// </summary>
        public SDOItem SDOItem { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string Line
        {
            // The value is read from SDOItem.Line on every get and is null when there is no
            // SDOItem. The setter only stores into _line and raises notification.
            get { return SDOItem?.Line.ToString(CultureInfo.InvariantCulture); }
            set
            {
                Set(ref _line, value);
            }
        }

        /// <summary>
        /// 参数(字符串类型，实际保存的参数)
        /// </summary>
        public string Value
        {
            get
            {
                // The cache is filled from SDOItem only while it is null or empty, so an empty
                // cached value keeps falling back to SDOItem.Value.
                if (string.IsNullOrEmpty(_value) && SDOItem != null)
                {
                    _value = SDOItem.Value;
                }

                return _value;
            }
            set
            {
                if (SDOItem != null)
                {
                    SDOItem.Value = value;
                }

                // The property name passed is DisplayValue, so the grid cell bound to DisplayValue
                // refreshes after Value changes.
                Set(ref _value, value, nameof(DisplayValue));
                // This tells the owner that the row was edited after the SDOItem has been updated.
                OnItemChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 参数(object（完成编辑后的LostFocus方法会通过set方法更改Value的值）)
        /// </summary>
        public object DisplayValue
        {
            get
            {
                if (SDOItem != null)
                {
                    // Arrays bypass formatting and show the raw comma-separated text.
                    if (IsArray)
                    {
                        return Value;
                    }

                    // When DataType is blank, this formatted result is discarded and the raw
                    // SDOItem.Value is returned instead.
                    object value = UtilityViewModel.GetDisplayValue(SDOItem, Value);

                    if (string.IsNullOrWhiteSpace(SDOItem.DataType))
                    {
                        return SDOItem.Value;
                    }

                    return value;
                }

                // Without an SDOItem the cell shows an empty string, not null.
                return string.Empty;
            }
            set
            {
                string propertyValue;
                if (IsArray)
                {
                    // Array text is not checked element by element; only its element count drives
                    // Size. For example, "01,02" splits into 2 parts, giving Size "16".
                    propertyValue = value.ToString();
                    var bytes = propertyValue.Split(',');
                    Size = (bytes.Length * ARRAY_BIT_LEN).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    // The hex prefix is normalized to IEC form before checking. For example,
                    // "0x1f" becomes "0X1F" and then "16#1F".
                    propertyValue = value.ToString().ToUpperInvariant().Replace("0X", "16#");
                    // When the text fails the type and size check, HandleInvalidValue runs and
                    // Value, SDOItem and the notifications are left untouched.
                    if (!Utility.CheckValues(SDOItem.DataType, SDOItem.Size, propertyValue))
                    {
                        HandleInvalidValue();
                        return;
                    }

                    // A null conversion result becomes a null string and is handled by the null
                    // check below.
                    propertyValue = Utility.ConvertIEC(SDOItem.DataType, propertyValue, false)?.ToString();
                }

                if (propertyValue == null)
                {
                    HandleInvalidValue();
                    return;
                }

                // If the text equals the current value, nothing is written and OnItemChanged is
                // not raised.
                if (string.Equals(Value, propertyValue, StringComparison.InvariantCulture))
                {
                    return;
                }

                // Assigning through Value updates SDOItem, raises DisplayValue notification and
                // invokes OnItemChanged.
                Value = propertyValue;
            }
        }

        /// <summary>
        /// 大小(位)
        /// </summary>
        public string Size
        {
            get { return SDOItem?.Size.ToString(CultureInfo.InvariantCulture); }
            set
            {
                if (SDOItem != null)
                {
                    // Convert.ToUInt32 throws on non-numeric text and turns a null string into 0,
                    // so a null Size from SetODItemValue stores 0 in SDOItem.
                    SDOItem.Size = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                }

                Set(ref _size, value);
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                Set(ref _unit, value);
            }
        }

        /// <summary>
        /// 休止符
        /// </summary>
        public bool AbortWhenError
        {
            get
            {
                if (SDOItem != null)
                {
                    // When there is an SDOItem, its flag overwrites the field on every read, so
                    // SDOItem stays the source of truth. The field matters only without one.
                    _abortWhenError = SDOItem.AbortOnError;
                }

                return _abortWhenError;
            }
            set
            {
                if (SDOItem != null)
                {
                    SDOItem.AbortOnError = value;
                }

                Set(ref _abortWhenError, value);
                OnItemChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 跳行符
        /// </summary>
        public bool JumpLineWhenError
        {
            get
            {
                if (SDOItem != null)
                {
                    // The field is re-synced from SDOItem on each read, as in AbortWhenError.
                    _jumpLineWhenError = SDOItem.JumpLineWhenError;
                }

                return _jumpLineWhenError;
            }
            set
            {
                if (SDOItem != null)
                {
                    SDOItem.JumpLineWhenError = value;
                }

                Set(ref _jumpLineWhenError, value);
                OnItemChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 跳行
        /// </summary>
        public uint JumpLine
        {
            get
            {
                if (SDOItem != null)
                {
                    // The field is re-synced from SDOItem on each read; the field is used only
                    // when there is no SDOItem.
                    _jumpLine = SDOItem.JumpLine;
                }

                return _jumpLine;
            }

            set
            {
                if (SDOItem != null)
                {
                    SDOItem.JumpLine = value;
                }

                Set(ref _jumpLine, value);
                OnItemChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 注释
        /// </summary>
        public override string Comment
        {
            get
            {
                // The comment is cached lazily the same way as Value, so an empty cache falls back
                // to SDOItem.Comment.
                if (string.IsNullOrEmpty(_comment) && SDOItem != null)
                {
                    _comment = SDOItem.Comment;
                }

                return _comment;
            }
            set
            {
                if (SDOItem != null)
                {
                    SDOItem.Comment = value;
                }

                Set(ref _comment, value);
                OnItemChanged?.Invoke(this);
            }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                Set(ref _isSelected, value);
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public override bool IsReadonly
        {
            get
            {
                // SDOItem.ReadOnly is read once and cached, so later changes to it are not seen by
                // this getter until the setter runs.
                if (!_isReadonly.HasValue && SDOItem != null)
                {
                    _isReadonly = SDOItem.ReadOnly;
                }

                return _isReadonly.GetValueOrDefault();
            }
            set
            {
                // The setter can only add read-only. With SDOItem.ReadOnly true, setting false
                // still stores true.
                _isReadonly = value || SDOItem.ReadOnly;
                // Notification is raised by hand because the nullable field is assigned directly
                // instead of through Set.
                RaisePropertyChanged(nameof(IsReadonly));
            }
        }

        /// <summary>
        /// 是否是数组
        /// </summary>
        public bool IsArray
        {
            get
            {
                if (SDOItem != null)
                {
                    // The flag is derived from DataType containing "ARRAY" in any case. A value
                    // stored by the setter is replaced on the next read whenever SDOItem exists.
                    _isArray = SDOItem.DataType?.ToUpperInvariant().Contains("ARRAY") == true;
                }

                return _isArray;
            }
            set
            {
                // SetODItemValue runs after Set and rewrites DataType, so the getter's
                // DataType-based result agrees with the new value.
                Set(ref _isArray, value);
                SetODItemValue(value);
                OnItemChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// 设置OD对象的值
        /// </summary>
        /// <param name="value">是否是数组</param>
        private void SetODItemValue(bool value)
        {
            // Switching to scalar restores the OD type, then resets Value and Size.
            if (!value)
            {
                // The OD data type is restored only when the current type is an array; with no
                // ODItem the type becomes null.
                if (SDOItem.DataType.ToUpperInvariant().Contains("ARRAY"))
                {
                    SDOItem.DataType = ODItem?.DataType;
                }

                // Precedence for the new value: the OD default first, then an empty string for
                // STRING( types, otherwise "0". Each assignment goes through Value, so SDOItem and
                // OnItemChanged are updated.
                if (!string.IsNullOrEmpty(ODItem?.DefaultValue))
                {
                    // SDOData和ODData 的默认值都在此设置
                    Value = ODItem?.DefaultValue;
                }
                else if (SDOItem.DataType?.StartsWith("STRING(", StringComparison.OrdinalIgnoreCase) == true)
                {
                    Value = string.Empty;
                }
                else
                {
                    Value = 0.ToString(CultureInfo.InvariantCulture);
                }

                // Size follows the OD object; with no ODItem this passes null, which the Size
                // setter stores as 0.
                Size = ODItem?.Size.ToString(CultureInfo.InvariantCulture);
            }

            // Switching to array when the type is not already an array sets a four-byte array
            // type. Value and Size are left as they were on this path.
            if (value && !SDOItem.DataType.ToUpperInvariant().Contains("ARRAY"))
            {
                SDOItem.DataType = "ARRAY[0..3] OF BYTE";
            }
        }

        /// <summary>
        /// SDO的名称格式为 OD对象名称 + "-" + SDO名称
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is built once and cached, so later renames of the parent or the SDO are
                // not reflected.
                if (SDOItem != null && string.IsNullOrEmpty(_name))
                {
                    if (ParentODItem != null)
                    {
                        // For example, parent "Drive" and SDO "Mode" give "Drive - Mode", with
                        // spaces around the dash.
                        _name = ParentODItem.Name + " - " + SDOItem.Name;
                    }
                    else
                    {
                        _name = SDOItem.Name;
                    }
                }

                return _name;
            }
        }

        /// <summary>
        /// 索引号和子索引号
        /// </summary>
        public override string IndexAndSubIndex
        {
            get
            {
                // A non-blank value from the base class takes precedence over anything built from
                // SDOItem.
                if (!string.IsNullOrWhiteSpace(base.IndexAndSubIndex))
                {
                    return base.IndexAndSubIndex;
                }

                if (SDOItem == null)
                {
                    return _indexAndSubIndex;
                }

                if (!string.IsNullOrEmpty(_indexAndSubIndex) || SDOItem == null)
                {
                    return _indexAndSubIndex;
                }

                // The text is built from SDOItem's Index and SubIndex on the first read and cached
                // for later reads.
                _indexAndSubIndex = Utility.BuildIndexAndSubIndex(SDOItem.Index, SDOItem.SubIndex);
                return _indexAndSubIndex;
            }
        }
    }
}

/*
 * Holds one editable J1939 signal definition and keeps two views of it in step: the inherited
 * Signal values and a property-grid container that is built lazily on first access to
 * PropertyList. Overridden setters write to the base and, once the container exists, mirror the
 * new value into the matching grid entry. Grid edits come back through
 * PropertyList_PropertyValueChanged, which assigns them through those same setters and recomputes
 * the read-only IEC type entry. The rest of the class derives an IEC data type name from bit size,
 * data type, scaling and offset, splits the signal into per-byte bit ranges for overlap checks,
 * and keeps a snapshot of the current IO channel mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Serializable, except for the grid container and the Mapping backing field; both are left out
    /// and rebuilt or reloaded after deserialization.
    /// </summary>
    [Serializable]
    public sealed class ConfigSignal : Signal
    {
        #region Properties

        /// <summary>
        /// Built by InitializeProperties on first read of PropertyList; stays null until then, so
        /// every setter checks for null before mirroring into it.
        /// </summary>
        [NonSerialized()]
        private PropertyContainer _PropertyList;

        /// <summary>
        /// Turns the scaling/offset conversion on or off; it decides whether IOChannelDataType
        /// derives a converted type and whether the conversion grid entries can be edited.
        /// </summary>
        public bool EnableConversion
        {
            get;
            set;
        }

        /// <summary>
        /// Host parameter id of the IO channel for this signal; zero means no channel, and
        /// ReadCurrentMapping then does nothing.
        /// </summary>
        public long lCurIOChannelID
        {
            get;
            set;
        }

        #endregion

        #region IDs

        /// <summary>
        /// Keys for the grid entries; InitializeProperties registers each one once and the change
        /// handler switches on them, so the values must stay unique.
        /// </summary>
        public const uint SPN_ID = 0;
        public const uint NAME_ID = 1;
        public const uint BITSIZE_ID = 2;
        public const uint BITPOSITION_ID = 3;
        public const uint BYTEPOSITION_ID = 4;
        public const uint BYTEORDER_ID = 5;
        public const uint UNIT_ID = 6;
        public const uint SCALING_ID = 7;
        public const uint OFFSET_ID = 8;
        public const uint ENABLECONV_ID = 9;
        public const uint MINVAL_ID = 10;
        public const uint MAXVAL_ID = 11;
        public const uint DESCRIPTION_ID = 12;
        public const uint DATATYPE_ID = 13;
        public const uint IECTYPE_ID = 14;

        #endregion
        #region Get/Sets

        /// <summary>
        /// Creates the container on first access, filled from the current values, so later setter
        /// calls can mirror into it.
        /// </summary>
        public PropertyContainer PropertyList
        {
            get
            {
                if (_PropertyList == null)
                {
                    InitializeProperties();
                }
                return _PropertyList;
            }
        }

        #region Signal

        /// <summary>
        /// Each overridden setter follows one pattern: return early on an equal value, write to the
        /// base, then update the grid entry only if the container exists. The early return also
        /// ends the round trip when a grid edit is assigned back through the setter.
        /// </summary>
        public override uint uiSPN
        {
            get
            {
                return base.uiSPN;
            }
            set
            {
                if (uiSPN == value)
                {
                    return;
                }

                base.uiSPN = value;
                if (_PropertyList != null)
                {
                    _PropertyList[SPN_ID].Value = value;
                }
            }
        }

        public override string sName
        {
            get
            {
                return base.sName;
            }
            set
            {
                if (sName == value)
                {
                    return;
                }

                base.sName = value;
                if (_PropertyList != null)
                {
                    _PropertyList[NAME_ID].Value = value;
                }
            }
        }

        public override string sDescription
        {
            get
            {
                return base.sDescription;
            }
            set
            {
                if (sDescription == value)
                {
                    return;
                }

                base.sDescription = value;
                if (_PropertyList != null)
                {
                    _PropertyList[DESCRIPTION_ID].Value = value;
                }
            }
        }


        public override string sUnit
        {
            get
            {
                return base.sUnit;
            }
            set
            {
                if (sUnit == value)
                {
                    return;
                }

                base.sUnit = value;
                if (_PropertyList != null)
                {
                    _PropertyList[UNIT_ID].Value = value;
                }
            }
        }

        public override double dMin
        {
            get
            {
                return base.dMin;
            }
            set
            {
                // Doubles count as equal only when they differ by less than double.Epsilon, which
                // in practice means an exact match.
                if (Math.Abs(dMin - value) < double.Epsilon)
                {
                    return;
                }

                base.dMin = value;
                if (_PropertyList != null)
                {
                    _PropertyList[MINVAL_ID].Value = value;
                }
            }
        }

        public override double dMax
        {
            get
            {
                return base.dMax;
            }
            set
            {
                if (Math.Abs(dMax - value) < double.Epsilon)
                {
                    return;
                }

                base.dMax = value;
                if (_PropertyList != null)
                {
                    _PropertyList[MAXVAL_ID].Value = value;
                }
            }
        }

        public override ushort usBitSize
        {
            get
            {
                return base.usBitSize;
            }
            set
            {
                if (usBitSize == value)
                {
                    return;
                }

                base.usBitSize = value;
                if (_PropertyList != null)
                {
                    _PropertyList[BITSIZE_ID].Value = value;
                }
            }
        }


        public override double dOffset
        {
            get
            {
                return base.dOffset;
            }
            set
            {
                if (Math.Abs(dOffset - value) < double.Epsilon)
                {
                    return;
                }

                base.dOffset = value;
                if (_PropertyList != null)
                {
                    _PropertyList[OFFSET_ID].Value = value;
                }
            }
        }


        public override double dScaling
        {
            get
            {
                return base.dScaling;
            }
            set
            {
                if (Math.Abs(dScaling - value) < double.Epsilon)
                {
                    return;
                }

                base.dScaling = value;
                if (_PropertyList != null)
                {
                    _PropertyList[SCALING_ID].Value = value;
                }
            }
        }

        public override J1939Datatype eDatatype
        {
            get
            {
                return base.eDatatype;
            }
            set
            {
                if (eDatatype == value)
                {
                    return;
                }

                base.eDatatype = value;
                if (_PropertyList != null)
                {
                    // The grid shows the data type as its friendly string; the DATATYPE_ID case in
                    // the change handler maps that string back to the enum.
                    _PropertyList[DATATYPE_ID].Value = value.ToFriendlyString();
                }
            }
        }

        public override bool bBigEndian
        {
            get
            {
                return base.bBigEndian;
            }
            set
            {
                if (bBigEndian == value)
                {
                    return;
                }

                base.bBigEndian = value;
                if (_PropertyList != null)
                {
                    // Byte order is shown as one of two localized strings, and the handler treats
                    // only an exact match with the big-endian string as true.
                    _PropertyList[BYTEORDER_ID].Value = value ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd;
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads and writes the bit index within the current byte of Link.BitPos. Example: BitPos
        /// 21 is byte 2, bit 5; setting BitPosition to 3 gives 2 * 8 + 3 = 19.
        /// </summary>
        public byte BitPosition
        {
            get
            {
                return (byte)(Link.BitPos % 8);
            }
            set
            {
                if (value == BitPosition)
                {
                    return;
                }

                // Keeps the byte part of the absolute bit position and replaces only the bit
                // within that byte.
                UInt32 bytepos = (UInt32)(Link.BitPos / 8);
                Link.BitPos = (UInt16)(bytepos * 8 + value);

                if (_PropertyList != null)
                {
                    _PropertyList[BITPOSITION_ID].Value = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes the byte index of Link.BitPos and keeps the bit within the byte.
        /// Example: BitPos 21 (byte 2, bit 5) with BytePosition set to 4 becomes 5 + 4 * 8 = 37.
        /// </summary>
        public UInt32 BytePosition
        {
            get
            {
                return (UInt32)(Link.BitPos / 8);
            }
            set
            {
                if (value == BytePosition)
                {
                    return;
                }

                // The result is cast to UInt16; the grid limits the byte to 0..1784, so the
                // largest position is 1784 * 8 + 7 = 14279.
                UInt16 bitpos = (UInt16)(Link.BitPos % 8);
                Link.BitPos = (UInt16)(bitpos + value * 8);

                if (_PropertyList != null)
                {
                    _PropertyList[BYTEPOSITION_ID].Value = value;
                }
            }
        }

        #endregion

        #region Methods

        #region Property related methods

        /// <summary>
        /// Applies an edited grid value to the signal through the matching setter, then adjusts
        /// dependent entries. Changes that affect the derived IEC type (size, scaling, offset,
        /// conversion flag, data type) end with UpdateIECDatatypeProperty.
        /// </summary>
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            CustomProperty property = e.ChangedProperty;
            switch (property.Key)
            {
                case SPN_ID:
                    // The casts depend on each entry holding the type it was created with in
                    // InitializeProperties (uint, ushort, byte, double or string).
                    this.uiSPN = (uint)property.Value;
                    break;

                case NAME_ID:
                    this.sName = (string)property.Value;
                    break;

                case DESCRIPTION_ID:
                    this.sDescription = (string)property.Value;
                    break;

                case BITSIZE_ID:
                    this.usBitSize = (ushort)property.Value;
                    // Conversion is not supported above 64 bits, so the flag is locked and its
                    // shown value forced to "False"; at 64 bits or fewer it becomes editable
                    // again.
                    if (usBitSize > 64)
                    {
                        _PropertyList[ENABLECONV_ID].IsReadOnly = true;
                        _PropertyList[ENABLECONV_ID].Value = false.ToString();
                    }
                    else
                    {
                        _PropertyList[ENABLECONV_ID].IsReadOnly = false;
                    }
                    UpdateIECDatatypeProperty();
                    break;

                case BITPOSITION_ID:
                    this.BitPosition = (byte)property.Value;
                    break;

                case BYTEPOSITION_ID:
                    this.BytePosition = (uint)property.Value;
                    break;

                case BYTEORDER_ID:
                    // Any string other than the big-endian one, including the little-endian one,
                    // gives little-endian.
                    this.bBigEndian = ((string)property.Value).Equals(Strings.ByteOrderBigEnd);
                    return;

                case UNIT_ID:
                    this.sUnit = (string)property.Value;
                    return;

                case SCALING_ID:
                    this.dScaling = (double)property.Value;
                    UpdateIECDatatypeProperty();
                    break;

                case OFFSET_ID:
                    this.dOffset = (double)property.Value;
                    UpdateIECDatatypeProperty();
                    break;

                case ENABLECONV_ID:
                    // The flag is stored in the grid as the string form of a bool, from the
                    // True/False drop-down, so bool.Parse reads it back.
                    this.EnableConversion = bool.Parse((string)property.Value);
                    // Each conversion-related entry becomes read-only while conversion is off.
                    // Example: false makes unit, scaling, offset, min, max, data type and byte
                    // order read-only.
                    _PropertyList[UNIT_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[SCALING_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[OFFSET_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[MINVAL_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[MAXVAL_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[DATATYPE_ID].IsReadOnly = !EnableConversion;
                    _PropertyList[BYTEORDER_ID].IsReadOnly = !EnableConversion;
                    UpdateIECDatatypeProperty();
                    break;

                case MINVAL_ID:
                    this.dMin = (double)property.Value;
                    break;

                case MAXVAL_ID:
                    this.dMax = (double)property.Value;
                    break;

                case DATATYPE_ID:
                    // A string that matches none of the four choices leaves eDatatype unchanged,
                    // but the IEC type is still recomputed.
                    string sdatatype = (string)property.Value;
                    if (sdatatype.Equals(Strings.Unsigned))
                    {
                        eDatatype = J1939Datatype.UNSIGNED;
                    }
                    else if(sdatatype.Equals(Strings.Signed))
                    {
                        eDatatype = J1939Datatype.SIGNED;
                    }
                    else if (sdatatype.Equals(Strings.Float))
                    {
                        eDatatype = J1939Datatype.FLOAT;
                    }
                    else if (sdatatype.Equals(Strings.Double))
                    {
                        eDatatype = J1939Datatype.DOUBLE;
                    }
                    UpdateIECDatatypeProperty();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the container from the current values in two categories, general and conversion.
        /// Conversion entries start read-only when EnableConversion is false, and the IEC type
        /// entry is always read-only.
        /// </summary>
        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            // Subscribed before the entries are added, so edits made through the grid reach the
            // handler.
            _PropertyList.PropertyValueChanged += PropertyList_PropertyValueChanged;

            GenericCustomProperty uLongProperty;
            StringCustomProperty stringProperty;

            #region General
            uLongProperty = new GenericCustomProperty(SPN_ID, Strings.SPN, Strings.SPNDescription, Strings.GeneralCategory, uiSPN, typeof(uint));
            // The SPN entry is limited to 0..int.MaxValue even though the property is a uint.
            uLongProperty.SetRange(0, int.MaxValue);
            _PropertyList.Add(uLongProperty);

            stringProperty = new StringCustomProperty(NAME_ID, Strings.Name, Strings.SignalNameDescription, Strings.GeneralCategory, sName);
            _PropertyList.Add(stringProperty);

            stringProperty = new StringCustomProperty(DESCRIPTION_ID, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, sDescription);
            stringProperty.MultLineEditor = true;
            _PropertyList.Add(stringProperty);


            uLongProperty = new GenericCustomProperty(BITSIZE_ID, Strings.LengthBits, Strings.BitSizeDescription, Strings.GeneralCategory, usBitSize, typeof(ushort));
            // Allowed lengths are 1..14280 bits, which is 1785 bytes of 8 bits.
            uLongProperty.SetRange(1, 14280);
            _PropertyList.Add(uLongProperty);

            uLongProperty = new GenericCustomProperty(BYTEPOSITION_ID, Strings.BytePosition, Strings.BytePositionDescription, Strings.GeneralCategory, (uint)BytePosition, typeof(uint));
            // The byte range 0..1784 matches the 1785 bytes allowed by the bit-length range.
            uLongProperty.SetRange(0, 1784);
            _PropertyList.Add(uLongProperty);


            uLongProperty = new GenericCustomProperty(BITPOSITION_ID, Strings.BitPosition, Strings.BitPositionDescription, Strings.GeneralCategory, (byte)BitPosition, typeof(byte));
            // Only bits 0..7 within a byte; BytePosition carries the rest.
            uLongProperty.SetRange(0, 7);
            _PropertyList.Add(uLongProperty);
            #endregion

            #region Conversion
            stringProperty = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, EnableConversion.ToString());
            // The drop-down offers the string forms of true and false, which the handler parses
            // with bool.Parse.
            stringProperty.SetDropDownStyle(new string[] { true.ToString(), false.ToString() }, false);
            // Starts locked for signals above 64 bits, matching the rule the handler applies on a
            // size change.
            if (usBitSize > 64)
            {
                stringProperty.IsReadOnly = true;
            }
            _PropertyList.Add(stringProperty);

            stringProperty = new StringCustomProperty(DATATYPE_ID, Strings.DataType, Strings.DataTypeDecription, Strings.ConversionCategory, this.eDatatype.ToFriendlyString());
            stringProperty.SetDropDownStyle(new string[] { Strings.Unsigned, Strings.Signed, Strings.Float, Strings.Double }, false);
            stringProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(stringProperty);

            stringProperty = new StringCustomProperty(BYTEORDER_ID, Strings.ByteOrder, Strings.ByteOrderDescription, Strings.ConversionCategory, bBigEndian ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd);
            stringProperty.SetDropDownStyle(new string[] { Strings.ByteOrderLittleEnd, Strings.ByteOrderBigEnd }, false);
            stringProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(stringProperty);

            uLongProperty = new GenericCustomProperty(SCALING_ID, Strings.Scaling, Strings.ScalingDescription, Strings.ConversionCategory, dScaling, typeof(double));
            uLongProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(uLongProperty);

            uLongProperty = new GenericCustomProperty(OFFSET_ID, Strings.Offset, Strings.OffsetDescription, Strings.ConversionCategory, dOffset, typeof(double));
            uLongProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(uLongProperty);

            uLongProperty = new GenericCustomProperty(MINVAL_ID, Strings.MinValue, Strings.MinValueDescription, Strings.ConversionCategory, dMin, typeof(double));
            uLongProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(uLongProperty);

            uLongProperty = new GenericCustomProperty(MAXVAL_ID, Strings.MaxValue, Strings.MaxValueDescription, Strings.ConversionCategory, dMax, typeof(double));
            uLongProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(uLongProperty);

            stringProperty = new StringCustomProperty(UNIT_ID, Strings.Unit, Strings.UnitDescription, Strings.ConversionCategory, sUnit);
            stringProperty.IsReadOnly = !EnableConversion;
            _PropertyList.Add(stringProperty);

            // Display-only entry showing the derived IEC type without its namespace, or empty when
            // conversion is off.
            stringProperty = new StringCustomProperty(IECTYPE_ID, Strings.IECDataType, Strings.IECDataTypeDescription, Strings.ConversionCategory, IECDatatypeDisplayString);
            stringProperty.IsReadOnly = true;
            _PropertyList.Add(stringProperty);
            #endregion

           
        }

        /// <summary>
        /// Assumes the container exists; the handler only runs after InitializeProperties has built
        /// it.
        /// </summary>
        private void UpdateIECDatatypeProperty()
        {
            _PropertyList[IECTYPE_ID].Value = IECDatatypeDisplayString;
        }
        #endregion


        /// <summary>
        /// Returns true as soon as any bit range of this signal shares at least one bit with any
        /// bit range of the other signal; both ranges are inclusive.
        /// </summary>
        public bool CheckForOverlapping(ConfigSignal signal)
        {
            List<Tuple<int, int>> thisBitRanges = SignalBitRanges;
            List<Tuple<int, int>> otherBitRanges = signal.SignalBitRanges;

            foreach(Tuple<int,int> thisSignalRange in thisBitRanges)
            {
                foreach (Tuple<int, int> otherSignalRange in otherBitRanges)
                {
                    int thisStart = thisSignalRange.Item1;
                    int thisEnd = thisSignalRange.Item2;
                    int otherStart = otherSignalRange.Item1;
                    int otherEnd = otherSignalRange.Item2;

                    // Two inclusive ranges overlap when the span they cover together is no longer
                    // than the sum of their widths. Example: [0,7] and [7,10] give 10 - 0 = 10 <=
                    // 7 + 3, so true; [0,7] and [8,10] give 10 <= 9, so false.
                    if (Math.Max(thisEnd, otherEnd) - Math.Min(thisStart, otherStart) <= (thisEnd - thisStart) + (otherEnd - otherStart))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a subdivided view of this signal as each element in the list contains all
        /// bits within the same byte as beginning and end.
        /// </summary>
        public List<Tuple<int, int>> SignalBitRanges
        {
            get
            {
                var bitRanges = new List<Tuple<int, int>>();
                // Big-endian signals are split per byte: each piece runs from the start bit to the
                // end of its byte, and the next piece starts at bit 0 of the byte before.
                if (bBigEndian)
                {
                    int startbit = Link.BitPos;
                    int length = usBitSize;
                    while (length > 0)
                    {
                        // Last bit of the byte that holds startbit. Example: startbit 12 gives (20
                        // / 8) * 8 - 1 = 15.
                        var lastbetweenbyte = (startbit + 8) / 8 * 8 - 1;
                        var endbit = startbit + length - 1;
                        if (endbit < lastbetweenbyte)
                        {
                            bitRanges.Add(new Tuple<int, int>(startbit, endbit));
                            length = 0;
                        }
                        else
                        {
                            bitRanges.Add(new Tuple<int, int>(startbit, lastbetweenbyte));
                            length -= lastbetweenbyte - startbit + 1;
                            // Moves to bit 0 of the previous byte. Example: startbit 12, length 10
                            // gives (12,15), then startbit 0 with 6 bits left gives (0,5).
                            startbit = lastbetweenbyte - 15;
                        }
                    }
                }
                else
                {
                    // Little-endian signals are one continuous range from BitPos over usBitSize
                    // bits.
                    bitRanges.Add(new Tuple<int, int>(Link.BitPos, Link.BitPos + usBitSize - 1));
                }
                return bitRanges;
            }
        }

        public ConfigSignal()
        {}

        /// <summary>
        /// Copies the Signal values through the overriding setters; the container is still null, so
        /// nothing is mirrored. EnableConversion, lCurIOChannelID and Mapping keep their defaults.
        /// </summary>
        public ConfigSignal(Signal signal)
        {
            this.uiSPN           = signal.uiSPN;           //SPN number
            this.sName           = signal.sName;           //Name of SPN
            this.usBitSize       = signal.usBitSize;       //Length in bits
            this.Link            = signal.Link;            
            this.bBigEndian      = signal.bBigEndian;      //byte order
            this.eDatatype       = signal.eDatatype;       //signal type
            this.sDescription    = signal.sDescription;    //additional description
            this.dMax            = signal.dMax;
            this.dMin            = signal.dMin;
            this.dOffset         = signal.dOffset;
            this.dScaling        = signal.dScaling;
            this.sUnit           = signal.sUnit;
        }

        public ConfigSignal DeepCopy()
        {
            // MemberwiseClone shares the reference fields; Mapping gets its own copy, and the
            // grid container is cleared so the copy builds its own on first access.
            var copy = (ConfigSignal)this.MemberwiseClone();
            copy._PropertyList = null;
            if (Mapping != null)
                copy.Mapping = Mapping.DeepCopy();
            return copy;
        }
        #endregion

        #region IO mapping
        /// <summary>
        /// The field target applies NonSerialized to the backing field that the compiler creates
        /// for the auto-property.
        /// </summary>
        [field: NonSerialized()]
        public VariableMappingInfo Mapping { get; set; }

        /// <summary>
        /// Formats the value with up to 339 fractional digits and accepts it when at most 7 of them
        /// are needed. Example: 0.05 needs 2 digits and passes; 0.123456789 needs 9 and fails.
        /// </summary>
        private static bool IsCompatibleToFloat(double d)
        {
            const int maxFloatNumbers = 7;
            string value = d.ToString("0." + new string('#', 339));
            // Splits on either ',' or '.' so the fraction is found whatever decimal separator the
            // current culture uses.
            string[] array = value.Split(new char[] { ',', '.' });
            return array[1].Length <= maxFloatNumbers;
            
        }
        
        /// <summary>
        /// Gives the IEC type for the IO channel, as namespace:name, or empty for zero bits or for
        /// conversion above 64 bits. Without conversion the raw bits are reinterpreted by size: 1
        /// bit is a BIT, 2..8 bits a bit field, 9..64 bits a byte array, and more a plain BYTE
        /// array.
        /// </summary>
        public string IOChannelDataType
        {
            get
            {
                if (usBitSize == 0 || (EnableConversion && usBitSize > 64))
                    return string.Empty;

                if (EnableConversion)
                    return GetConvertedDatatype();
                else
                {
                    // no conversion, simple reinterpret
                    if (usBitSize == 1)
                        return "std:BIT";

                    if (usBitSize > 1 && usBitSize <= 8)
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BITFIELD_TYPE_PREFIX + usBitSize.ToString();

                    // The byte count rounds up. Example: 12 bits gives (12 + 7) / 8 = 2.
                    if (usBitSize > 8 && usBitSize <= 64)
                        return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BYTEARRAY_TYPE_PREFIX + ((UInt16)((usBitSize + 7) / 8)).ToString();

                    // Example: 100 bits needs 13 bytes, which gives "std:ARRAY [0..12] OF BYTE".
                    return "std:ARRAY [0.." + ((UInt16)((usBitSize + 7) / 8) - 1).ToString() +"] OF BYTE";
                }
            }
        }

        /// <summary>
        /// Returns the converted data type.
        /// </summary>
        /// <returns>namespace and datatype (example: "std:REAL")</returns>
        private string GetConvertedDatatype()
        {
            // A single bit with scaling 1 and offset 0 is a plain boolean; any other conversion
            // goes on to the raw range.
            if (Math.Abs(dScaling - 1) < J1939Constants.EPSILON && Math.Abs(dOffset) < J1939Constants.EPSILON && usBitSize == 1)
                return "std:BOOL";
            else
            {
                decimal minRawValue = (decimal)0.0;
                decimal maxRawValue = (decimal)0.0;

                switch (eDatatype)
                {
                    // Unsigned raw range is 0..2^n - 1. Example: 8 bits gives 0..255.
                    case J1939Datatype.UNSIGNED:
                        minRawValue = 0;
                        maxRawValue = (decimal)Math.Pow(2, usBitSize) - 1;
                        break;

                    // Signed raw range is -2^(n-1)..2^(n-1) - 1. Example: 8 bits gives half 128,
                    // so -128..127.
                    case J1939Datatype.SIGNED:
                        decimal halfOfMax = (decimal)Math.Pow(2, usBitSize) / 2;
                        minRawValue = decimal.MinusOne * halfOfMax;
                        maxRawValue = halfOfMax - 1;
                        break;

                    // Float and double raw types map straight to REAL and LREAL whatever the
                    // scaling and offset.
                    case J1939Datatype.FLOAT:
                        return "std:REAL";

                    case J1939Datatype.DOUBLE:
                        return "std:LREAL";

                    default:
                        break;
                }

                // Scaling counts as an integer only on an exact match with its rounded value.
                var scalingIsInteger = Math.Abs(dScaling - Math.Round(dScaling)) < double.Epsilon;
                var offsetIsInteger = Math.Abs(dOffset - Math.Round(dOffset)) < double.Epsilon;

                // The offset also counts as an integer when it is within J1939Constants.EPSILON of
                // its truncated value; positive offsets go through UInt64 and the rest through
                // Int64.
                if (dOffset > 0)
                {
                    UInt64 result = (UInt64)dOffset;
                    if ((Math.Abs(dOffset - result)) < J1939Constants.EPSILON)
                        offsetIsInteger = true;
                }
                else
                {
                    Int64 result = (Int64)dOffset;
                    if ((Math.Abs(dOffset - result)) < J1939Constants.EPSILON)
                        offsetIsInteger = true;
                }

                // The scaled range stays an integer only when both scaling and offset are
                // integers; otherwise a REAL or LREAL is chosen.
                if (scalingIsInteger && offsetIsInteger)
                {
                    return GetConvertedIntegerDatatype(minRawValue, maxRawValue);
                }
                else
                {
                    return GetConvertedFloatDatatype(minRawValue, maxRawValue, scalingIsInteger, offsetIsInteger);
                }
            }
        }

        /// <summary>
        /// Checks if the value range, the scaling factor and the offset can be represented as real number. 
        /// If so, the data type will be converted to real otherwise to lreal.
        /// </summary>
        private string GetConvertedFloatDatatype(decimal minRawValue, decimal maxRawValue, bool bScalingIsInteger, bool bOffsetIsInteger)
        {
            // Computes the scaled range in double and picks REAL unless that range goes beyond
            // float limits or a non-integer scaling or offset needs more than 7 fractional digits.
            try
            {
                double minValue = 0;
                double maxValue = 0;

                switch (eDatatype)
                {
                    case J1939Datatype.UNSIGNED:
                        minValue = (ulong)minRawValue * dScaling + dOffset;
                        maxValue = (ulong)maxRawValue * dScaling + dOffset;
                        break;

                    case J1939Datatype.SIGNED:
                        minValue = (long)minRawValue * dScaling + dOffset;
                        maxValue = (long)maxRawValue * dScaling + dOffset;
                        break;
                }

                // A negative scaling turns the range around, so the ends are swapped to keep min
                // <= max.
                if (minValue > maxValue) //switch to fix incorrect amounts
                {
                    var temp = maxValue;
                    maxValue = minValue;
                    minValue = temp;
                }

                 //check if value is out of range of real
                if (minValue < float.MinValue || maxValue > float.MaxValue || (!bScalingIsInteger && !IsCompatibleToFloat(dScaling) || (!bOffsetIsInteger && !IsCompatibleToFloat(dOffset))))               
                    return "std:LREAL";
            }
            catch
            {
               // Any failure, such as an overflow while casting the decimal raw values, falls back
               // to LREAL, the wider type.
               return "std:LREAL";
            }
           
            return "std:REAL";
        }

        /// <summary>
        /// Returns the smallest integer data type that holds the scaled value range.
        /// </summary>
        private string GetConvertedIntegerDatatype(decimal minRawValue, decimal maxRawValue)
        {
            // Computes in decimal so 64-bit raw limits keep their exact value. Example: 8-bit
            // unsigned, scaling 1, offset -40 gives -40..215.
            decimal minValue = decimal.Add(decimal.Multiply(minRawValue, (decimal)dScaling), (decimal)dOffset);
            decimal maxValue = decimal.Add(decimal.Multiply(maxRawValue, (decimal)dScaling), (decimal)dOffset);

            if (minValue > maxValue) //switch to fix incorrect amounts
            {
                var temp = maxValue;
                maxValue = minValue;
                minValue = temp;
            }
            
            // A range that never goes negative uses the unsigned types; the example above goes
            // negative, so it goes on to the signed types.
            if (minValue >= decimal.Zero)
                return GetConvertedUnsignedIntegerDatatype(maxValue);

            return GetConvertedSignedIntegerDatatype(minValue, maxValue);
        }

        private static string GetConvertedUnsignedIntegerDatatype(decimal maxValue)
        {
            try
            {
                // Picks the smallest unsigned type that holds the maximum. Example: 8 bits with
                // scaling 2 gives 0..510, which is UINT; a value beyond UInt64 throws and gives
                // ULINT.
                var max = decimal.ToUInt64(maxValue);
                if (max <= 255)
                    return "std:USINT";
                if (max <= 65535)
                    return "std:UINT";
                if (max <= 4294967295)
                    return "std:UDINT";
            }
            catch
            {
                return "std:ULINT";
            }
            return "std:ULINT";
        }

        private static string GetConvertedSignedIntegerDatatype(decimal minValue, decimal maxValue)
        {
            try
            {
                // Picks the smallest signed type that holds both ends. Example: -40..215 fails
                // SINT because 215 > 127 and gives INT; a value beyond Int64 throws and gives
                // LINT.
                var min = decimal.ToInt64(minValue);
                var max = decimal.ToInt64(maxValue);
                if (min >= -128 && max <= 127)
                    return "std:SINT";
                if (min >= -32768 && max <= 32767)
                    return "std:INT";
                if (min >= -2147483648 && max <= 2147483647)
                    return "std:DINT";
            }
            catch
            {
                return "std:LINT";
            }
            return "std:LINT";
        }

        /// <summary>
        /// Returns the text after the first colon of IOChannelDataType, such as "REAL" from
        /// "std:REAL", and only when conversion is on; otherwise it is empty.
        /// </summary>
        private string IECDatatypeDisplayString
        {
            get
            {
                if (EnableConversion)
                {
                    var strIecDatatype = IOChannelDataType;
                    if (!string.IsNullOrEmpty(strIecDatatype))
                        return strIecDatatype.Split(':')[1];
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps the displayed type name to the TypeClass member with the same name, ignoring case;
        /// with no converted type, including whenever conversion is off, the result is VOID.
        /// </summary>
        public TypeClass IOChannelTypeClass
        {
            get
            {
                var strIecDatatype = IECDatatypeDisplayString;
                if (string.IsNullOrEmpty(strIecDatatype))
                    return TypeClass.VOID;
                return (TypeClass)Enum.Parse(typeof(TypeClass), strIecDatatype, true);
            }
        }

        /// <summary>
        /// Reads a mapping snapshot from the connector's host parameter for lCurIOChannelID and
        /// returns true when one was read. With no id, no connector, no matching parameter or a
        /// null parameter it returns false and leaves Mapping as it was.
        /// </summary>
        public bool ReadCurrentMapping(IConnector con)
        {
            if (lCurIOChannelID != 0)
            {
                if (con?.HostParameterSet != null && con.HostParameterSet.Contains(lCurIOChannelID))
                {
                    var IoChannelParameter = con.HostParameterSet.GetParameter(lCurIOChannelID);
                    if (IoChannelParameter != null)
                    {
                        // Replaces any earlier snapshot with a new one that does not refer to the
                        // live parameter.
                        Mapping = VariableMappingInfo.CreateFromIoChannel(IoChannelParameter);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}

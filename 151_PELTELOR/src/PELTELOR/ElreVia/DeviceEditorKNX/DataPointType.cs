/*
 * Keeps a fixed table of the KNX data point types this editor supports and looks entries up by
 * their type and subtype numbers. The table is built lazily the first time SupportedDataPointTypes
 * is read. Every later read and every GetDataPointType call uses that same list. Each
 * DataPointType is immutable and carries display strings, its IEC type text, its bit length and
 * whether it supports hysteresis.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    static class DataPointDictionary
    {
        /// <summary>
        /// This list starts empty and is filled only by the SupportedDataPointTypes getter, so read
        /// it through that property and never through the field.
        /// </summary>
        static IList<DataPointType> _liSupportedDataPointTypes = new LList<DataPointType>();

        /// <summary>
        /// Scans the list in order and returns the first entry whose type and subtype both match,
        /// or null if none does. For example, (3, 7) finds the "DPT 3.*" entry, but (3, 1) returns
        /// null because that entry stores subtype 7.
        /// </summary>
        internal static DataPointType GetDataPointType(uint uiType, uint uiSubtype)
        {
            foreach (DataPointType ty in SupportedDataPointTypes)
            {
                if (ty.Type == uiType && ty.SubType == uiSubtype) 
                    return ty;
            }
            return null;
        }

        internal static IList<DataPointType> SupportedDataPointTypes
        {
            get 
            {
                
                // The list is refilled whenever it is found empty. Callers receive the live IList,
                // so one that clears it causes the full table to be added again on the next read.
                if(_liSupportedDataPointTypes.Count == 0)
                {
                    // Constructor arguments, in order: display name, localized name, type,
                    // subtype, IEC type text, bit length, and hysteresis support.
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 1.*",        Resources.Strings.DataPointType1,      1,  2, "BOOL", 1, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 3.*",        Resources.Strings.DataPointType3,      3,  7, "BYTE(0..15)", 4, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 4.*",        Resources.Strings.DataPointType4,      4,  1, "BYTE", 8, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 5.001",      Resources.Strings.DataPointType5_1,    5,  1, "USINT(0..100)", 8, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 5.003",      Resources.Strings.DataPointType5_3,    5,  3, "UINT(0..360)", 8, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 5.004",      Resources.Strings.DataPointType5_4,    5,  4, "USINT", 8, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 6.*",        Resources.Strings.DataPointType6,      6,  1, "SINT", 8, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 7.*",        Resources.Strings.DataPointType7,      7,  1, "UINT", 16, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 8.*",        Resources.Strings.DataPointType8,      8,  1, "INT", 16, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 9.*",        Resources.Strings.DataPointType9,      9,  1, "REAL", 16, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 10.*",       Resources.Strings.DataPointType10,    10,  1, "ARRAY[0..2] OF BYTE", 24, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 11.*",       Resources.Strings.DataPointType11,    11,  1, "DATE", 24, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 12.*",       Resources.Strings.DataPointType12,    12,  1, "UDINT", 32, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 13.*",       Resources.Strings.DataPointType13,    13,  1, "DINT", 32, true));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 14.*",       Resources.Strings.DataPointType14,    14,  1, "REAL", 32, true));
                    // The bit length here is 14 bytes, which is 14 * 8 = 112 bits.
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 16.*", Resources.Strings.DataPointType16, 16, 1, "ARRAY [0..13] OF BYTE", 14 * 8, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 17.*",       Resources.Strings.DataPointType17,    17,  1, "BYTE(0..63)", 8, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 18.*",       Resources.Strings.DataPointType18,    18,  1, "BYTE", 8, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 19.*", Resources.Strings.DataPointType19, 19, 1, "ARRAY[0..7] OF BYTE", 64, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 20.*",       Resources.Strings.DataPointType20,    20,  1, "BYTE", 8, false));
                    _liSupportedDataPointTypes.Add(new DataPointType("DPT 232.*",      Resources.Strings.DataPointType232, 232, 1, "ARRAY [0..2] OF BYTE", 24, false));
                }
                
                return _liSupportedDataPointTypes;
            }
        }
    }

    /// <summary>
    /// An immutable description of one supported data point type. All of its values are set in the
    /// constructor and exposed through read-only properties.
    /// </summary>
    class DataPointType
    {
        internal DataPointType(string stDataPointname, string stName, 
            ushort usType, ushort usSubtype, string stIECType, uint uiBitLength, bool bSupportsHysteresis)
        {
            
            DataPointname = stDataPointname;
            Name = stName;
            Type = usType;
            SubType = usSubtype;
            IECType = stIECType;
            BitLength = uiBitLength;
            SupportsHysteresis = bSupportsHysteresis;
        }

        #region Properties
        internal string DataPointname { get; }
        internal string Name { get; }
        internal ushort Type { get; }
        internal ushort SubType { get; }
        internal string IECType { get; }
        internal uint BitLength { get; }

        /// <summary>
        /// Joins the display name and the localized name with a space, for example "DPT 1.*"
        /// followed by the DataPointType1 resource text.
        /// </summary>
        public override string ToString()
        {
            return this.DataPointname + " " + this.Name;
        }
		#endregion

        internal bool SupportsHysteresis { get; }
    }
}

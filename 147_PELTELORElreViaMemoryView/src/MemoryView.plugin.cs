using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.MemoryView
{
    internal enum ServiceCommandGroups : ushort
    {
        APPLICATION = (ushort)2,
    }

    internal enum AppServiceCommands
    {
        GET_AREA_ADDRESS = 0x38,
    }

    internal enum ServiceTags
    {
        TAG_APP_SESSIONID = 2,
        TAG_AREA_PACKET_SIZE = 8,
        TAG_AREA_PACKET = 9,
        TAG_AREA_INDEX = 10,
        TAG_AREA_OFFSET = 11,
        TAG_STACK_FRAME_SIZE = 4,
        TAG_STACK_FRAME_DATA = 5,
        TAG_STACK_FRAME_PTR = 6,
        TAG_STACK_FRAME = 0x83,
        TAG_ERROR = 0x7f7f,
    }

    internal enum AppServiceTags
    {
        TAG_APPL_ID = 0x11,
        TAG_APPL_AREA_INDEX = 0x13,
        TAG_APPL_AREA_ADDRESS = 0x14
    }

    internal struct ByteInfo
    {
        public ushort area;
        public int offset;
        public byte value;
    }

    /// <summary>
    /// Collection of little helpers
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Aligns the address to <paramref name="pointerSize"/>
        /// </summary>
        /// <param name="address">Address to align</param>
        /// <param name="pointerSize">Pointer size</param>
        /// <returns>Aligned address</returns>
        internal static ulong AlignAddress(ulong address, int pointerSize)
        {
            // pointerSize must be non-zero, because zero throws DivideByZeroException. The address
            // is rounded down to a multiple of pointerSize, e.g. 0x1003 with 4 gives 0x1000.
            uint pSize = (uint)pointerSize;
            return (address / pSize) * pSize;
        }

        /// <summary>
        /// Parses a string to an unsigned integer
        /// </summary>
        /// <param name="value">Address to parse, may have prefix "0x" or "16#"; when no prefix given, value is treated as decimal</param>
        /// <param name="pointerSize">Pointer size to use</param>
        /// <param name="result">Resulting unsigned integer value</param>
        /// <returns>Returns true, if value could be parsed; otherwise false</returns>
        internal static bool ConvertToUInt(string value, int pointerSize, out ulong result)
        {
            result = 0;
            uint tmpResult = 0;

            string strVal = value;
            NumberStyles numberStyle = NumberStyles.Integer;
           
            // Prefixes are case-sensitive, so "0X1F" keeps the decimal style and fails to parse.
            // HexNumber allows no sign, so "0x-1" fails too. A null value throws here.
            if (value.StartsWith("0x"))
            {
                strVal = value.Substring(2);
                numberStyle = NumberStyles.HexNumber;
            }
            else if (value.StartsWith("16#"))
            {
                numberStyle = NumberStyles.HexNumber;
                strVal = value.Substring(3);
            }

            bool bSucceed = false;

            // Only pointer size 8 allows 64-bit values. Any other size parses as uint, so input
            // above 4294967295 returns false.
            if (pointerSize == 8)
            {
                bSucceed = ulong.TryParse(strVal, numberStyle, null, out result);
            }
            else
            {
                bSucceed = uint.TryParse(strVal, numberStyle, null, out tmpResult);
                result = tmpResult;
            }

            // '0' already aligned
            if (bSucceed && result > 0)
            {
                // The returned address can be lower than the typed one. For example, "16#1F" with
                // pointer size 4 parses to 31 and comes back as 28.
                result = AlignAddress(result, pointerSize);
            }

            return bSucceed;
        }

        /// <summary>
        /// Retrieves an array of memory areas, which are valid for the downloaded application
        /// </summary>
        /// <param name="appGuid">Guid of an application</param>
        /// <returns>Array of memory areas of downloaded application; otherwise an empty array, btw.</returns>
        internal static IArea[] GetAreaList(Guid appGuid)
        {
            // This stays empty when no compile context is available, so callers always get an
            // array, never null.
            IArea [] Areas = new IArea[0];

            LList<IArea> areaList = new LList<IArea>();

            ICompileContext12 cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext12;
            if (null != cc)
            {
                foreach (IArea area in cc.GetDataManager().Areas)
                {
                    // This is an exact comparison, so an area whose Flags combine InOutParameters
                    // with other bits is kept.
                    if (area.Flags == DataSegmentFlags.InOutParameters)
                    {
                        // VAR_IN_OUT areas are not shown
                        continue;
                    }

                    // Areas of Int32.MaxValue bytes or more are left out, so every kept size fits
                    // an int, the type of ByteInfo.offset.
                    if (area.Size < Int32.MaxValue)
                    {
                        areaList.Add(area);
                    }
                }
            }
            Areas = areaList.ToArray();
            return Areas;
        }

        /// <summary>
        /// Gets the runtime version from the active application
        /// </summary>
        /// <param name="appGuid"></param>
        /// <returns>Empty version object, if version could not be read</returns>
        internal static Version GetRuntimeVersion(Guid appGuid)
        {
            // Return empty version object if no project is open
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
            {
                return new Version(0, 0, 0, 0);
            }

            // Guid.Empty comes back when no ancestor of the application is a device object.
            Guid deviceGuid = GetDeviceObjectGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
            IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGuid);
            if (null == deviceObject)
            {
                return new Version(0, 0, 0, 0);
            }

            IDeviceObject device = deviceObject.Object as IDeviceObject;
            if (null == device)
            {
                return new Version(0, 0, 0, 0);
            }

            ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
            string version = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
            try
            {
                // Version(string) needs at least major and minor parts. A null, malformed or
                // out-of-range string throws and falls through to 0.0.0.0.
                return new Version(version);
            }
            catch
            {
            }

            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Retrieves the GUID of the parent device object
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="applicationGuid"></param>
        /// <returns>Guid.Empty, if not found</returns>
        private static Guid GetDeviceObjectGuid(int nProjectHandle, Guid applicationGuid)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
            // The start object itself is never tested, only its ancestors, nearest first, so the
            // closest device above the application wins.
            while (stub.ParentObjectGuid != Guid.Empty)
            {
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
       
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    return stub.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Checks, if a given character is a hexdigit
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        internal static bool IsHexChar(char c)
        {
            // Only ASCII hex digits are accepted; other Unicode digits are rejected.
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f') ? true : false;
        }
    }

    /// <summary>
    /// Changed state of the nibbles of a byte
    /// </summary>
    [Flags]
    internal enum NibbleChanged
    {
        None = 0x00,
        Higher = 0x01,
        Lower = 0x02
    }

    /// <summary>
    /// Holds an edited byte beside its value at creation, so each nibble can be edited, reset and
    /// compared separately.
    /// </summary>
    internal class ChangedByte
    {
        private byte _oldValue;
        private byte _value;

        /// <summary>
        /// Creates a new instance; stores a copy of oldValue as 'old' value,
        /// so changing 'value' does not affect 'old' value.
        /// </summary>
        /// <param name="oldValue"></param>
        public ChangedByte(byte oldValue)
        {
            _oldValue = oldValue;
            _value = oldValue;
        }

        /// <summary>
        /// Returns the 'old' value
        /// </summary>
        public byte OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// Returns the 'current' value.
        /// </summary>
        public byte Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Sets one nibble (higher nibble: "part0", lower nibble: "part1").
        /// </summary>
        /// <param name="value">Value must be bounded by [0;15]</param>
        /// <param name="higher">Higher ("part0") or lower nibble ("part1")?</param>
        public void SetNibble(byte value, bool higher)
        {
            // A nibble holds 0 to 15. Larger values throw instead of spilling into the other
            // nibble.
            if (value >= 16)
            {
                throw new ArgumentException();
            }

            // Order of bits: bit 7 - 0
            if (higher)
            {
                // For example, with value 0x3A, SetNibble(7, true) gives 0x7A and the lower nibble
                // is kept.
                _value = (byte)((_value & 0x0f) | (value << 4));
                return;
            }

            _value = (byte)((_value & 0xf0) | value);
        }

        /// <summary>
        /// Resets one nibble (higher nibble: "part0", lower nibble: "part1").
        /// </summary>
        /// <param name="higher">Reset higher ("part0") or lower nibble ("part1")?</param>
        public void ResetNibble(bool higher)
        {
            // Order of bits: bit 7 - 0
            if (higher)
            {
                // Takes the upper nibble from the old value and keeps the current lower one, so
                // resetting one nibble never undoes an edit of the other.
                _value = (byte)((_oldValue & 0xf0) | (_value & 0x0f));
                return;
            }

            _value = (byte)((_value & 0xf0) | (_oldValue & 0x0f));
        }

        /// <summary>
        /// Get changed state of each nibble (comparing old with current value)
        /// </summary>
        public NibbleChanged Changed
        {
            get
            {
                NibbleChanged result = NibbleChanged.None;
                // Nibbles are compared separately, so writing back the old digit clears that
                // nibble's flag.
                if ((_value & 0xf0) != (_oldValue & 0xf0))
                {
                    result |= NibbleChanged.Higher;
                }

                if ((_value & 0x0f) != (_oldValue & 0x0f))
                {
                    result |= NibbleChanged.Lower;
                }

                return result;
            }
        }
    }

    /// <summary>
    /// All settings live under one custom option subkey. Each getter returns a fallback when
    /// nothing of the expected type is stored.
    /// </summary>
    internal abstract class OptionsHelper
    {
        /// <summary>
        /// Maximum number of recent addresses in drop down list
        /// </summary>
        public const int MAX_RECENT_ADDRESSES = 10;
        
        /// <summary>
        /// Subkey
        /// </summary>
        private static readonly string SUB_KEY = "{2F2FB52C-DFC7-4EBF-A6D3-B40F41D6DAE9}";

        /// <summary>
        /// Option key for list of addresses
        /// </summary>
        private static readonly string ADDRESS_LIST = "AddressList";

        /// <summary>
        /// Option key for index of selected area drop down
        /// </summary>
        private static readonly string AREA_VALUE = "SelectedArea";

        /// <summary>
        /// Option key for guid of selected application
        /// </summary>
        private static readonly string APPLICATION_GUID = "SelectedApplication";

        /// <summary>
        /// Option key for number of grid columns
        /// </summary>
        private static readonly string NUM_COLUMNS = "NumColumns";

        /// <summary>
        /// Option key for save path of files for import/export
        /// </summary>
        public static readonly string SAVE_PATH = "SavePath";

        /// <summary>
        /// Path for saving/loading memory view
        /// </summary>
        public static string DefaultSavePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Index of selected memory area
        /// </summary>
        public static int SelectedAreaValue
        {
            get
            {
                if (OptionKey.HasValue(AREA_VALUE, typeof(int)))
                {
                    return (int)OptionKey[AREA_VALUE];
                }
                // -1 means no area has been stored yet.
                return -1;
            }
            set
            {
                OptionKey[AREA_VALUE] = value;
            }
        }

        /// <summary>
        /// Guid of selected application
        /// </summary>
        public static Guid SelectedApplicationValue
        {
            get
            {
                if (OptionKey.HasValue(APPLICATION_GUID, typeof(Guid)))
                {
                    return (Guid)OptionKey[APPLICATION_GUID];
                }
                // With nothing stored, this falls back to the active application.
                return MemoryViewModel.ActiveApplicationGuid;
            }
            set
            {
                OptionKey[APPLICATION_GUID] = value;
            }
        }

        /// <summary>
        /// Number of data grid columns
        /// </summary>
        public static int SelectedNumberOfColumns
        {
            get
            {
                if (OptionKey.HasValue(NUM_COLUMNS, typeof(int)))
                {
                    return (int)OptionKey[NUM_COLUMNS];
                }
                // 0 means no column count has been stored yet.
                return 0;
            }
            set
            {
                OptionKey[NUM_COLUMNS] = value;
            }
        }

        /// <summary>
        /// Path for saving/ loading memory view
        /// </summary>
        public static string SavePath
        {
            get
            {
                if (OptionKey.HasValue(SAVE_PATH, typeof(string)))
                {
                    return (string)OptionKey[SAVE_PATH];
                }
                return DefaultSavePath;
            }
            set
            {
                OptionKey[SAVE_PATH] = value;
            }
        }


        /// <summary>
        /// ApplicationAreaIndexKey to recent addresses mapping
        /// </summary>
        public static LDictionary<ApplicationAreaIndexKey, LRUCache<string, string>> AddressList
        {
            get
            {
                // A new dictionary is built on every read, so edits to it persist only when
                // assigned back through the setter.
                LDictionary<ApplicationAreaIndexKey, LRUCache<string, string>> MAList = new LDictionary<ApplicationAreaIndexKey, LRUCache<string, string>>();
                // Any failure while reading or converting stored data yields an empty or partial
                // result instead of an exception.
                try
                {
                    if (OptionKey.HasValue(ADDRESS_LIST, typeof(Dictionary<ApplicationAreaIndexKey, List<string>>)))
                    {
                        // Use representation of a Dictionary<ApplicationAreaIndexKey, List<string>> internally.
                        Dictionary<ApplicationAreaIndexKey, List<string>> MAListRaw = (Dictionary<ApplicationAreaIndexKey, List<string>>)OptionKey[ADDRESS_LIST];
               
                        // Convert the raw data to the needed type.
                        foreach (ApplicationAreaIndexKey key in MAListRaw.Keys)
                        {
                            // Each cache holds at most MAX_RECENT_ADDRESSES entries. A longer
                            // stored list keeps only what the cache retains.
                            LRUCache<string, string> Cache = new LRUCache<string, string>(OptionsHelper.MAX_RECENT_ADDRESSES);
                            foreach (string address in MAListRaw[key])
                            {
                                Cache.Add(address, address);
                            }

                            MAList[key] = Cache;
                        }
                    }
                }
                catch
                {
                }

                return MAList;
            }
            set
            {
                // Convert the data to a representation that can be handled internally.
                Dictionary<ApplicationAreaIndexKey, List<string>> MAListRaw = new Dictionary<ApplicationAreaIndexKey, List<string>>();
                // The getter re-adds addresses in stored order, so the reversal here and that
                // order must change together to keep recent entries ranked the same.
                foreach (ApplicationAreaIndexKey key in value.Keys)
                {
                    // Doing a ToList to materialize the Dictionary values in a copy is needed, since we can still alter the Dictionary, which had caused Reverse to fail.
                    MAListRaw[key] = value[key].Values.Reverse().ToList();
                }
                OptionKey[ADDRESS_LIST] = MAListRaw;
            }
        }

        /// <summary>
        /// Option key of MemoryView
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                // This runs on every option access, and all keys of this class share this one
                // subkey.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CUSTOM).CreateSubKey(SUB_KEY);
            }
        }
    }

    [TypeGuid("{9067D9A2-1FD3-492B-AFE4-3727218C558E}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Registered target setting for GetRuntimeVersion
        /// </summary>
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
        }
    }
}

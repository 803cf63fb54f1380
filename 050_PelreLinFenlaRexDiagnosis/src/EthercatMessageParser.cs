/*
 * Three parsers for EtherCAT diagnoses compete by Match score. The legacy parser scores 10 for any
 * category containing "Ethercat", and the PDO parser scores 20 for "Ethercat:PDO". The slave
 * parser scores 30 for "Ethercat:Slave", but only when the device ID is in a list loaded from an
 * embedded JSON resource. The legacy and slave parsers build the error ID from two hex values of
 * the "Error field" sequence, with the first shifted left by 8. The PDO parser reads the whole raw
 * message as a decimal number, and only the slave parser extracts a slot index.
 */
using PELTELOR.ElreVia.Core.Device;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelreLin.FenlaRex.Diagnosis
{
    ///<summary> detailed table 
    /// < format detail > Error code: 16# 1003 Error register: 16# 00 Error field: 16# 0301 16# 10 16# 60? 16# 16#04
    ///Detailed Format Table</summary>
    internal class EthercatMessageParserLegacy : MessageParserBase
    {
        public const string CATEGORY_ID = "Ethercat";

        public const int ERROR_ID_GROUP_ID = 3;

        /// <summary>
        /// Group 2 is the optional device number, 3 the error code, 4 the register and 5 and 6 the
        /// first two error-field values. Group 7 is the remaining text.
        /// </summary>
        public const string MSG_PATTERN = @"^\s*(Emergency from device:\s*([0-9]+)\s*)?Error code:\s*16#([0-9a-fA-F]+)\s*Error register:\s*16#([0-9a-fA-F]+)\s*Error field:\s*16#([0-9a-fA-F]+)\s*16#([0-9a-fA-F]+)\s*(.*)$";

        protected override string Pattern
        {
            get { return MSG_PATTERN; }
        }

        protected override string Category
        {
            get { return CATEGORY_ID; }
        }

        protected override int ErrorGroupId
        {
            get { return ERROR_ID_GROUP_ID; }
        }

        protected int RegisterGroupId
        {
            get { return ERROR_ID_GROUP_ID + 1; }
        }

        /// <summary>
        /// Resolves to group 5, following ErrorGroupId 3 and RegisterGroupId 4 in the order of
        /// captures in the pattern.
        /// </summary>
        protected int ErrorFieldGroupId
        {
            get { return ERROR_ID_GROUP_ID + 2; }
        }

        public override bool TryParse(IDiagnosis diagnosis, out long errorId)
        {
            errorId = -1;
            if (diagnosis == null || string.IsNullOrEmpty(diagnosis.RawMessage))
            {
                return false;
            }

            var regex = new Regex(Pattern);
            Match match = regex.Match(diagnosis.RawMessage);

            if (match == null || !match.Success)
            {
                return false;
            }

            long tempValue;
            if (!this.TryGetGroupValue(match, ErrorFieldGroupId, out tempValue))
            {
                return false;
            }
            // Example: "Error field: 16#03 16#01" gives 0x03 << 8 = 0x300, plus 0x01, for 0x301
            // (769).
            errorId = tempValue << 8;
            if (!this.TryGetGroupValue(match, ErrorFieldGroupId + 1, out tempValue))
            {
                return false;
            }
            errorId += tempValue;
            return true;
        }
    }

    internal class EthercatPDOMessageParser : EthercatMessageParserLegacy
    {
        protected override string Category
        {
            get { return "Ethercat:PDO"; }
        }

        protected override int MatchValue
        {
            get
            {
                return 20;
            }
        }

        public override bool TryParse(IDiagnosis diagnosis, out long errorId)
        {
            // No regex is applied: the raw message is parsed as a decimal long. A message of
            // "4660" gives 4660, and any non-numeric text returns false.
            return long.TryParse(diagnosis.RawMessage, out errorId);
        }

    }

    internal class EthercatMessageParser : EthercatMessageParserLegacy
    {
	//Supported Device List
        private class ECATMessageSupportDeviceProvider
        {
            /// <summary>
            /// If no resource with this name exists, the stream is null and the StreamReader
            /// constructor throws. The static field initializer below then fails when the type is
            /// first used.
            /// </summary>
            private const string DIAGNOSIS_CATEGORES_CONFIG_DATA = "PelreLin.FenlaRex.Diagnosis.Service.ECATFormatSupportedDevice.json";

            public List<string> GetDevIDList()
            {
                List<string> supported_IDs = null;
                using (var sr = new StreamReader(this.GetType().Assembly.GetManifestResourceStream(DIAGNOSIS_CATEGORES_CONFIG_DATA)))
                {
                    // The JSON is deserialized into this same class, and its "supported_device"
                    // array becomes DevList.
                    supported_IDs = JsonConvert.DeserializeObject<ECATMessageSupportDeviceProvider>(sr.ReadToEnd()).DevList;
                }

                return supported_IDs;
            }

            /// <summary>
            /// A list of supported devices.
            /// </summary>
            [JsonProperty("supported_device")]
            public List<string> DevList { get; set; }
        }

        /// <summary>
        /// Loaded once when the type is initialized and shared by every instance.
        /// </summary>
        public static readonly List<string> supported_IDs = new ECATMessageSupportDeviceProvider().GetDevIDList();

        public static bool IsSupportedDevice(IDeviceIdentification id)
        {
            // The comparison uses the current culture and is case-sensitive.
            return supported_IDs.Any(ID => id.Id.Equals(ID, System.StringComparison.CurrentCulture));
        }

        private const int INDEXTHREE = 3;
        private const int INDEXFOUR = 4;
        private const int DIGIT = 8;
        private const int MATCH_VALUE = 30;

        /// <summary>
        /// Same layout as the legacy pattern but with five error-field captures in groups 5 through
        /// 9, followed by the trailing text in group 10.
        /// </summary>
        private const string MSG_PATTERN = @"^\s*(Emergency from device:\s*([0-9]+)\s*)?Error code:\s*16#([0-9a-fA-F]+)\s*Error register:\s*16#([0-9a-fA-F]+)\s*Error field:\s*16#([0-9a-fA-F]+)\s*16#([0-9a-fA-F]+)\s*16#([0-9a-fA-F]+)\s*16#([0-9a-fA-F]+)\s*16#([0-9a-fA-F]+)\s*(.*)$";

        protected override string Pattern
        {
            get { return MSG_PATTERN; }
        }

        protected override string Category
        {
            get { return "Ethercat:Slave"; }
        }

        protected override int MatchValue
        {
            get { return MATCH_VALUE; }
        }

        /// <summary>
        /// Unlike the base Match, this also requires a listed device. An "Ethercat:Slave" diagnosis
        /// from an unlisted device therefore scores -1 here and the legacy parser's 10 wins.
        /// </summary>
        public override int Match(IDiagnosis diagnosis)
        {
            if (diagnosis != null
                && diagnosis.Category.Contains(Category)
                && IsSupportedDevice(diagnosis.DeviceIdentification))
            {
                return MatchValue;
            }

            return -1;
        }

        public override bool TryParse(IDiagnosis diagnosis, out long errorId)
        {
            errorId = -1;
            Match match;
            if (!IsRawMessageMatched(diagnosis, out match))
            {
                return false;
            }
            long tempValue;
            // Groups 8 and 9 form the ID. Example: the fields 16#00 16#02 16#00 16#12 16#34 give
            // 0x12 << 8 + 0x34 = 0x1234 (4660).
            if (!this.TryGetGroupValue(match, ErrorFieldGroupId + 3, out tempValue))
            {
                return false;
            }
            errorId = tempValue << 8;
            if (!this.TryGetGroupValue(match, ErrorFieldGroupId + 4, out tempValue))
            {
                return false;
            }
            errorId += tempValue;
            return true;
        }

        public override bool TryGetSlotIndex(IDiagnosis diagnosis, out string slotIndex)
        {
            slotIndex = string.Empty;
            Match match;
            if (!IsRawMessageMatched(diagnosis, out match))
            {
                return false;
            }
            long tempValue;
            // Group 6, the second field value, is parsed as hex, and zero counts as no slot.
            // Example: 16#0A gives "10", because Convert.ToString writes decimal.
            if (this.TryGetGroupValue(match, ErrorFieldGroupId + 1, out tempValue) && tempValue > 0)
            {
                slotIndex = Convert.ToString(tempValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shared by TryParse and TryGetSlotIndex. A new Regex is built on each call from the
        /// overridden Pattern.
        /// </summary>
        private bool IsRawMessageMatched(IDiagnosis diagnosis, out Match match)
        {
            match = null;
            if (diagnosis == null || string.IsNullOrEmpty(diagnosis.RawMessage))
            {
                return false;
            }
            var regex = new Regex(Pattern);
            match = regex.Match(diagnosis.RawMessage);
            return match != null && match.Success;
        }
    }

}

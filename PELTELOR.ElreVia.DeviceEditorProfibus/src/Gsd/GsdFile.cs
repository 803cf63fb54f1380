// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the reader of GSD files, the device descriptions of PROFIBUS DP slaves).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// A GSD file (a text of "Keyword = value" lines; ';' starts a comment, a line ending in '\' goes on in the next line;
    /// numbers are decimal or 0x hex; texts are in double quotes) read for what the device description needs: the slave's
    /// identification and features, its user parameters (constant bytes and references to ExtUserPrmData definitions at
    /// byte offsets, also for the fail-safe F parameters), its modules (Module ... EndModule) and slots
    /// (SlotDefinition ... EndSlotDefinition). Keywords are matched without regard to case; unknown ones are skipped.
    /// Problems are written to the error log and the line is skipped.
    /// </summary>
    public class GsdFile
    {
        readonly Stream _stream;
        readonly string _stPath;
        readonly ErrorLog _errorLog;

        readonly List<Module> _modules = new List<Module>();
        readonly List<Slot> _slots = new List<Slot>();
        readonly Dictionary<int, ExtUserPrmData> _extUserPrmData = new Dictionary<int, ExtUserPrmData>();

        public GsdFile(Stream stream, string stPath, ErrorLog errorLog)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
            _stPath = stPath ?? string.Empty;
            _errorLog = errorLog;
            // The name of the file without its folder (either separator: a DTM may name a Windows path).
            FileName = _stPath.Substring(_stPath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            Culture = CultureOfExtension(Path.GetExtension(FileName));
        }

        #region What the file says

        /// <summary>The file's name (without its folder).</summary>
        public string FileName { get; private set; }

        /// <summary>The language of the file's texts, by its extension (.gsd/.gse English, .gsg German, .gsf French, .gsi Italian, .gss Spanish, .gsp Portuguese).</summary>
        public string Culture { get; private set; }

        public uint IdentNumber { get; private set; }

        public bool HasIdentNumber { get; private set; }

        public string ModelName { get; private set; } = string.Empty;

        public string VendorName { get; private set; } = string.Empty;

        public string Revision { get; private set; } = string.Empty;

        public string SoftwareRelease { get; private set; } = string.Empty;

        public string HardwareRelease { get; private set; } = string.Empty;

        public string OrderNumber { get; private set; } = string.Empty;

        public bool IsModularStation { get; private set; }

        /// <summary>The most modules the slave takes (Max_Module; 1 for a compact slave).</summary>
        public uint MaxModules { get; private set; } = 1;

        public bool IsDPV1Slave { get; private set; }

        public bool Dpv1DataTypes { get; private set; }

        public bool FailSafe { get; private set; }

        /// <summary>The slave type the master keeps for it (Slave_Type; 0, a DP slave, when not given).</summary>
        public string SlaveType { get; private set; } = "0";

        public uint MaxDiagLen { get; private set; }

        /// <summary>Whether the file gives Max_Diag_Data_Len.</summary>
        public bool HasMaxDiagLen { get; private set; }

        public uint MaxAlarmLen { get; private set; }

        /// <summary>The most data of a DP-V1 read or write (C1_Max_Data_Len).</summary>
        public uint MaxChannelDataLength { get; private set; }

        /// <summary>Diagnostic_Update_Delay.</summary>
        public uint DiagUpdDelay { get; private set; }

        /// <summary>Alarm_Sequence_Mode_Count.</summary>
        public uint AlarmMode { get; private set; }

        public List<Module> Modules
        {
            get { return _modules; }
        }

        public List<Slot> Slots
        {
            get { return _slots; }
        }

        #endregion

        #region User parameters (read by the user parameter factory)

        /// <summary>User_Prm_Data_Len (-1 when not given).</summary>
        internal int UserPrmDataLen { get; private set; } = -1;

        /// <summary>User_Prm_Data: the default user parameter bytes of a file without definitions (null when not given).</summary>
        internal byte[] UserPrmData { get; private set; }

        internal SortedDictionary<int, byte[]> ExtUserPrmDataConst { get; } = new SortedDictionary<int, byte[]>();

        internal SortedDictionary<int, int> ExtUserPrmDataRef { get; } = new SortedDictionary<int, int>();

        internal SortedDictionary<int, byte[]> FExtUserPrmDataConst { get; } = new SortedDictionary<int, byte[]>();

        internal SortedDictionary<int, int> FExtUserPrmDataRef { get; } = new SortedDictionary<int, int>();

        /// <summary>The user parameter definition of the reference number; null (and an entry in the error log) when the file has none.</summary>
        internal ExtUserPrmData GetExtUserPrmData(int nReference)
        {
            ExtUserPrmData definition;
            if (_extUserPrmData.TryGetValue(nReference, out definition))
                return definition;
            Log(0, "No ExtUserPrmData definition " + nReference.ToString(CultureInfo.InvariantCulture) + " in the file.");
            return null;
        }

        #endregion

        #region Reading

        /// <summary>One logical line of the file (continuations joined, comment removed) and the number of its first line.</summary>
        struct Line
        {
            public int Number;
            public string Text;
        }

        /// <summary>Reads the file from the stream (left open).</summary>
        public void Import()
        {
            List<Line> lines = ReadLines();
            for (int i = 0; i < lines.Count; i++)
            {
                Line line = lines[i];
                string stKey, stIndex, stValue;
                if (!Split(line.Text, out stKey, out stIndex, out stValue))
                    continue;
                try
                {
                    switch (stKey)
                    {
                        case "MODULE":
                            i = ReadModule(lines, i, stValue);
                            break;
                        case "EXTUSERPRMDATA":
                            i = ReadExtUserPrmData(lines, i, stValue);
                            break;
                        case "SLOTDEFINITION":
                            i = ReadSlots(lines, i);
                            break;
                        case "PRMTEXT":
                            i = SkipBlock(lines, i, "ENDPRMTEXT");
                            break;
                        default:
                            ReadKeyword(line, stKey, stIndex, stValue);
                            break;
                    }
                }
                catch (FormatException ex)
                {
                    Log(line.Number, ex.Message);
                }
            }
        }

        void ReadKeyword(Line line, string stKey, string stIndex, string stValue)
        {
            switch (stKey)
            {
                case "IDENT_NUMBER": IdentNumber = (uint)Number(stValue); HasIdentNumber = true; break;
                case "MODEL_NAME": ModelName = Text(stValue); break;
                case "VENDOR_NAME": VendorName = Text(stValue); break;
                case "REVISION": Revision = Text(stValue); break;
                case "SOFTWARE_RELEASE": SoftwareRelease = Text(stValue); break;
                case "HARDWARE_RELEASE": HardwareRelease = Text(stValue); break;
                case "ORDER_NUMBER": OrderNumber = Text(stValue); break;
                case "MODULAR_STATION": IsModularStation = Number(stValue) != 0; break;
                case "MAX_MODULE": MaxModules = (uint)Number(stValue); break;
                case "DPV1_SLAVE": IsDPV1Slave = Number(stValue) != 0; break;
                case "DPV1_DATA_TYPES": Dpv1DataTypes = Number(stValue) != 0; break;
                case "FAIL_SAFE": FailSafe = Number(stValue) != 0; break;
                case "SLAVE_TYPE": SlaveType = Number(stValue).ToString(CultureInfo.InvariantCulture); break;
                case "MAX_DIAG_DATA_LEN": MaxDiagLen = (uint)Number(stValue); HasMaxDiagLen = true; break;
                case "MAX_ALARM_LEN": MaxAlarmLen = (uint)Number(stValue); break;
                case "C1_MAX_DATA_LEN": MaxChannelDataLength = (uint)Number(stValue); break;
                case "DIAGNOSTIC_UPDATE_DELAY": DiagUpdDelay = (uint)Number(stValue); break;
                case "ALARM_SEQUENCE_MODE_COUNT": AlarmMode = (uint)Number(stValue); break;
                case "USER_PRM_DATA_LEN": UserPrmDataLen = (int)Number(stValue); break;
                case "USER_PRM_DATA": UserPrmData = Bytes(stValue); break;
                case "EXT_USER_PRM_DATA_CONST": ExtUserPrmDataConst[Index(stIndex)] = Bytes(stValue); break;
                case "EXT_USER_PRM_DATA_REF": ExtUserPrmDataRef[Index(stIndex)] = (int)Number(stValue); break;
                case "F_EXT_USER_PRM_DATA_CONST": FExtUserPrmDataConst[Index(stIndex)] = Bytes(stValue); break;
                case "F_EXT_USER_PRM_DATA_REF": FExtUserPrmDataRef[Index(stIndex)] = (int)Number(stValue); break;
            }
        }

        /// <summary>Module = "name" cfg-bytes, an optional reference number line, the module's keywords, EndModule.</summary>
        int ReadModule(List<Line> lines, int i, string stValue)
        {
            Module module = new Module { Index = _modules.Count, Reference = _modules.Count + 1 };
            string stRest;
            module.Name = LeadingText(stValue, out stRest);
            module.Config = Bytes(stRest);
            for (i = i + 1; i < lines.Count; i++)
            {
                Line line = lines[i];
                string stText = line.Text.Trim();
                if (stText.Length == 0)
                    continue;
                if (string.Equals(stText, "EndModule", StringComparison.OrdinalIgnoreCase))
                {
                    _modules.Add(module);
                    return i;
                }
                long lReference;
                if (TryNumber(stText, out lReference))
                {
                    module.Reference = (int)lReference;
                    continue;
                }
                string stKey, stIndex, stModuleValue;
                if (!Split(stText, out stKey, out stIndex, out stModuleValue))
                    continue;
                try
                {
                    switch (stKey)
                    {
                        case "EXT_MODULE_PRM_DATA_LEN": module.ExtModulePrmDataLen = (int)Number(stModuleValue); break;
                        case "F_EXT_MODULE_PRM_DATA_LEN": module.FExtModulePrmDataLen = (int)Number(stModuleValue); break;
                        case "EXT_USER_PRM_DATA_CONST": module.ExtUserPrmDataConst[Index(stIndex)] = Bytes(stModuleValue); break;
                        case "EXT_USER_PRM_DATA_REF": module.ExtUserPrmDataRef[Index(stIndex)] = (int)Number(stModuleValue); break;
                        case "F_EXT_USER_PRM_DATA_CONST": module.FExtUserPrmDataConst[Index(stIndex)] = Bytes(stModuleValue); break;
                        case "F_EXT_USER_PRM_DATA_REF": module.FExtUserPrmDataRef[Index(stIndex)] = (int)Number(stModuleValue); break;
                    }
                }
                catch (FormatException ex)
                {
                    Log(line.Number, ex.Message);
                }
            }
            Log(lines[lines.Count - 1].Number, "The module '" + module.Name + "' has no EndModule.");
            return i;
        }

        /// <summary>ExtUserPrmData = ref "name", a data type line (type default allowed-values), optional keywords, EndExtUserPrmData.</summary>
        int ReadExtUserPrmData(List<Line> lines, int i, string stValue)
        {
            string stRest;
            ExtUserPrmData definition = new ExtUserPrmData();
            string stReference = stValue.Trim();
            int nSpace = stReference.IndexOfAny(new[] { ' ', '\t', '"' });
            definition.Reference = (int)Number(nSpace < 0 ? stReference : stReference.Substring(0, nSpace));
            definition.Name = nSpace < 0 ? string.Empty : LeadingText(stReference.Substring(nSpace), out stRest);
            for (i = i + 1; i < lines.Count; i++)
            {
                Line line = lines[i];
                string stText = line.Text.Trim();
                if (stText.Length == 0)
                    continue;
                if (string.Equals(stText, "EndExtUserPrmData", StringComparison.OrdinalIgnoreCase))
                {
                    if (definition.DataType == null)
                        Log(line.Number, "The user parameter definition " + definition.Reference.ToString(CultureInfo.InvariantCulture) + " has no data type.");
                    else
                        _extUserPrmData[definition.Reference] = definition;
                    return i;
                }
                if (stText.IndexOf('=') >= 0)
                    continue; // Prm_Text_Ref, Changeable, Visible: not needed for the default value.
                try
                {
                    ReadDataType(stText, definition);
                }
                catch (FormatException ex)
                {
                    Log(line.Number, ex.Message);
                }
            }
            Log(lines[lines.Count - 1].Number, "The user parameter definition " + definition.Reference.ToString(CultureInfo.InvariantCulture) + " has no EndExtUserPrmData.");
            return i;
        }

        /// <summary>Reads "Bit(3) 1 0-1", "BitArea(4-6) 2 0-7", "Unsigned8 10 0-255" or "Unsigned16 1 1,2,4" (type, default, allowed values).</summary>
        void ReadDataType(string stText, ExtUserPrmData definition)
        {
            string stType = stText;
            string stArgument = null;
            int nParen = stText.IndexOf('(');
            int nSpace = stText.IndexOfAny(new[] { ' ', '\t' });
            if (nParen >= 0 && (nSpace < 0 || nParen < nSpace))
            {
                int nClose = stText.IndexOf(')', nParen);
                if (nClose < 0)
                    throw new FormatException("A data type lacks its ')': '" + stText + "'.");
                stType = stText.Substring(0, nParen);
                stArgument = stText.Substring(nParen + 1, nClose - nParen - 1);
                stText = stText.Substring(nClose + 1).Trim();
            }
            else
            {
                stType = nSpace < 0 ? stText : stText.Substring(0, nSpace);
                stText = nSpace < 0 ? string.Empty : stText.Substring(nSpace).Trim();
            }
            definition.DataType = stType.Trim().ToUpperInvariant();
            switch (definition.DataType)
            {
                case "BIT":
                    definition.FirstBit = definition.LastBit = (int)Number(stArgument);
                    break;
                case "BITAREA":
                    string[] bits = (stArgument ?? string.Empty).Split('-');
                    if (bits.Length != 2)
                        throw new FormatException("A BitArea needs its first and last bit: '" + stArgument + "'.");
                    definition.FirstBit = (int)Number(bits[0]);
                    definition.LastBit = (int)Number(bits[1]);
                    break;
                case "UNSIGNED8":
                case "UNSIGNED16":
                case "UNSIGNED32":
                case "SIGNED8":
                case "SIGNED16":
                case "SIGNED32":
                    break;
                default:
                    throw new FormatException("Unknown user parameter data type '" + stType + "'.");
            }
            if (definition.FirstBit < 0 || definition.LastBit > 7 || definition.FirstBit > definition.LastBit)
                throw new FormatException("The bits of a user parameter lie within one byte (0..7): '" + stArgument + "'.");
            string[] parts = stText.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            definition.DefaultValue = parts.Length > 0 ? Number(parts[0]) : 0;
        }

        /// <summary>SlotDefinition, Slot(n) = "name" default allowed (a range l-u or a list a,b,c), EndSlotDefinition.</summary>
        int ReadSlots(List<Line> lines, int i)
        {
            for (i = i + 1; i < lines.Count; i++)
            {
                Line line = lines[i];
                string stText = line.Text.Trim();
                if (stText.Length == 0)
                    continue;
                if (string.Equals(stText, "EndSlotDefinition", StringComparison.OrdinalIgnoreCase))
                    return i;
                string stKey, stIndex, stValue;
                if (!Split(stText, out stKey, out stIndex, out stValue) || stKey != "SLOT")
                    continue;
                try
                {
                    string stRest;
                    Slot slot = new Slot { nSlotNumber = Index(stIndex) };
                    slot.stSlotName = LeadingText(stValue, out stRest);
                    string[] parts = stRest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2)
                        throw new FormatException("A slot needs its default module and the modules it takes: '" + stText + "'.");
                    slot.lDefaultModule = Number(parts[0]);
                    string stAllowed = string.Join("", parts, 1, parts.Length - 1);
                    int nRange = stAllowed.IndexOf('-');
                    if (nRange > 0 && stAllowed.IndexOf(',') < 0)
                    {
                        slot.lMin = Number(stAllowed.Substring(0, nRange));
                        slot.lMax = Number(stAllowed.Substring(nRange + 1));
                    }
                    else
                    {
                        List<long> values = new List<long>();
                        foreach (string stModule in stAllowed.Split(','))
                            values.Add(Number(stModule));
                        slot.lValues = values.ToArray();
                        slot.lMin = slot.lMax = slot.lDefaultModule;
                    }
                    _slots.Add(slot);
                }
                catch (FormatException ex)
                {
                    Log(line.Number, ex.Message);
                }
            }
            Log(lines[lines.Count - 1].Number, "The slot definition has no EndSlotDefinition.");
            return i;
        }

        int SkipBlock(List<Line> lines, int i, string stEnd)
        {
            for (i = i + 1; i < lines.Count; i++)
            {
                if (string.Equals(lines[i].Text.Trim(), stEnd, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return i;
        }

        /// <summary>The logical lines: comments (';' outside texts) removed, a line ending in '\' joined with the next.</summary>
        List<Line> ReadLines()
        {
            List<Line> lines = new List<Line>();
            StreamReader reader = new StreamReader(_stream, Encoding.GetEncoding("ISO-8859-1"), true);
            StringBuilder current = null;
            int nFirst = 0;
            int nNumber = 0;
            string stRaw;
            while ((stRaw = reader.ReadLine()) != null)
            {
                nNumber++;
                string stText = RemoveComment(stRaw).TrimEnd();
                bool bContinued = stText.EndsWith("\\", StringComparison.Ordinal);
                if (bContinued)
                    stText = stText.Substring(0, stText.Length - 1);
                if (current == null)
                {
                    current = new StringBuilder();
                    nFirst = nNumber;
                }
                current.Append(stText).Append(bContinued ? " " : string.Empty);
                if (!bContinued)
                {
                    lines.Add(new Line { Number = nFirst, Text = current.ToString() });
                    current = null;
                }
            }
            if (current != null)
                lines.Add(new Line { Number = nFirst, Text = current.ToString() });
            return lines;
        }

        static string RemoveComment(string stLine)
        {
            bool bInText = false;
            for (int i = 0; i < stLine.Length; i++)
            {
                if (stLine[i] == '"')
                    bInText = !bInText;
                else if (stLine[i] == ';' && !bInText)
                    return stLine.Substring(0, i);
            }
            return stLine;
        }

        /// <summary>Splits "Key(index) = value" (the key in upper case; the index and value empty when not given); false for an empty line.</summary>
        static bool Split(string stLine, out string stKey, out string stIndex, out string stValue)
        {
            stKey = stIndex = stValue = string.Empty;
            string stText = stLine.Trim();
            if (stText.Length == 0)
                return false;
            int nEquals = stText.IndexOf('=');
            string stLeft = nEquals < 0 ? stText : stText.Substring(0, nEquals).Trim();
            stValue = nEquals < 0 ? string.Empty : stText.Substring(nEquals + 1).Trim();
            int nParen = stLeft.IndexOf('(');
            if (nParen >= 0 && stLeft.EndsWith(")", StringComparison.Ordinal))
            {
                stIndex = stLeft.Substring(nParen + 1, stLeft.Length - nParen - 2).Trim();
                stLeft = stLeft.Substring(0, nParen).Trim();
            }
            stKey = stLeft.ToUpperInvariant();
            return true;
        }

        static int Index(string stIndex)
        {
            return (int)Number(stIndex);
        }

        /// <summary>A decimal or 0x hex number; throws FormatException otherwise.</summary>
        static long Number(string stText)
        {
            long lValue;
            if (!TryNumber(stText, out lValue))
                throw new FormatException("Not a number: '" + stText + "'.");
            return lValue;
        }

        static bool TryNumber(string stText, out long lValue)
        {
            string st = (stText ?? string.Empty).Trim();
            if (st.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.TryParse(st.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out lValue);
            return long.TryParse(st, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue);
        }

        /// <summary>The bytes of a list of numbers separated by commas or blanks (empty for none).</summary>
        static byte[] Bytes(string stText)
        {
            List<byte> bytes = new List<byte>();
            foreach (string stPart in (stText ?? string.Empty).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long lValue = Number(stPart);
                if (lValue < 0 || lValue > 255)
                    throw new FormatException("Not a byte: '" + stPart + "'.");
                bytes.Add((byte)lValue);
            }
            return bytes.ToArray();
        }

        /// <summary>A text in double quotes (or the whole value when it has none).</summary>
        static string Text(string stValue)
        {
            string stRest;
            return LeadingText(stValue, out stRest);
        }

        /// <summary>The text in double quotes at the start of the value and what follows it.</summary>
        static string LeadingText(string stValue, out string stRest)
        {
            string st = (stValue ?? string.Empty).Trim();
            if (!st.StartsWith("\"", StringComparison.Ordinal))
            {
                stRest = string.Empty;
                return st;
            }
            int nEnd = st.IndexOf('"', 1);
            if (nEnd < 0)
                throw new FormatException("A text lacks its closing '\"': " + st);
            stRest = st.Substring(nEnd + 1).Trim();
            return st.Substring(1, nEnd - 1);
        }

        static string CultureOfExtension(string stExtension)
        {
            switch ((stExtension ?? string.Empty).ToLowerInvariant())
            {
                case ".gsg": return "de";
                case ".gsf": return "fr";
                case ".gsi": return "it";
                case ".gss": return "es";
                case ".gsp": return "pt";
                default: return "en";
            }
        }

        void Log(int nLine, string stText)
        {
            if (_errorLog != null)
                _errorLog.Add(FileName, nLine, stText);
        }

        #endregion
    }
}

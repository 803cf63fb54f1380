// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the reader of EDS files, the device descriptions of CIP devices, for their assemblies).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// An EDS file read for its assemblies: sections [Name]; entries "Key = field, field, ...;" (an entry may span lines;
    /// '$' starts a comment; texts are in double quotes). [Params] ParamN = reserved, path size, path, descriptor (0x10:
    /// read only), data type, data size, "name", "units", "help", ...; [Assembly] AssemN / ProxyAssemN / ProxiedAssemN =
    /// "name", "path" (20 04 24 instance), size, descriptor, reserved, reserved, then pairs of member size (bits) and
    /// member (ParamN; empty for padding); [Connection Manager] ConnectionN = trigger, parameters, O->T RPI, O->T size,
    /// O->T format (the assembly the originator sends), T->O RPI, T->O size, T->O format (the assembly the target
    /// produces), ...
    /// </summary>
    public class CIPEDSFile
    {
        readonly Dictionary<string, Dictionary<string, List<string>>> _sections = new Dictionary<string, Dictionary<string, List<string>>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, CIPAssembly> _assemblies = new Dictionary<string, CIPAssembly>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads the EDS file from the stream (left open); throws FormatException on an entry it can't read.</summary>
        public CIPEDSFile(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            Read(new StreamReader(stream, Encoding.UTF8, true));
            ReadAssemblies();
        }

        /// <summary>The assemblies by their key (AssemN, ProxyAssemN, ProxiedAssemN).</summary>
        public Dictionary<string, CIPAssembly> Assemblies
        {
            get { return _assemblies; }
        }

        /// <summary>
        /// The adapter's assembly (of this file) that serves a module's proxied assembly: the one of the same assembly
        /// instance; null when there is none.
        /// </summary>
        public CIPAssembly ResolveModuleAssembly(CIPAssembly proxiedAssembly)
        {
            if (proxiedAssembly == null || !proxiedAssembly.AssemblyInstance.HasValue)
                return null;
            foreach (CIPAssembly assembly in _assemblies.Values)
            {
                if (assembly.Type != AssemblyType.ProxiedAssem && assembly.AssemblyInstance == proxiedAssembly.AssemblyInstance)
                    return assembly;
            }
            return null;
        }

        /// <summary>
        /// The direction of the assembly's data, by the connections of this file: Input when a connection's target
        /// produces it (T->O format), Output when the originator sends it (O->T format); Undefined otherwise.
        /// </summary>
        public ChannelType GetAssemblyChannelType(CIPAssembly assembly)
        {
            if (assembly == null)
                return ChannelType.Undefined;
            foreach (List<string> fields in Section("Connection Manager").Values)
            {
                if (fields.Count > 7 && string.Equals(fields[7], assembly.Key, StringComparison.OrdinalIgnoreCase))
                    return ChannelType.Input;
                if (fields.Count > 4 && string.Equals(fields[4], assembly.Key, StringComparison.OrdinalIgnoreCase))
                    return ChannelType.Output;
            }
            return ChannelType.Undefined;
        }

        Dictionary<string, List<string>> Section(string stName)
        {
            Dictionary<string, List<string>> section;
            return _sections.TryGetValue(stName, out section) ? section : new Dictionary<string, List<string>>();
        }

        void ReadAssemblies()
        {
            Dictionary<string, List<string>> parameters = Section("Params");
            foreach (KeyValuePair<string, List<string>> entry in Section("Assembly"))
            {
                if (!entry.Key.StartsWith("Assem", StringComparison.OrdinalIgnoreCase) && !entry.Key.StartsWith("ProxyAssem", StringComparison.OrdinalIgnoreCase)
                    && !entry.Key.StartsWith("ProxiedAssem", StringComparison.OrdinalIgnoreCase))
                    continue;
                List<string> fields = entry.Value;
                CIPAssembly assembly = new CIPAssembly(entry.Key) { Name = Field(fields, 0), AssemblyInstance = Instance(Field(fields, 1)) };
                for (int i = 6; i + 1 < fields.Count; i += 2)
                {
                    string stMember = fields[i + 1];
                    List<string> parameter;
                    if (stMember.Length == 0 || !parameters.TryGetValue(stMember, out parameter))
                        continue; // padding
                    int nBits = (int)Number(fields[i], entry.Key);
                    CipDataType dataType = (CipDataType)Number(Field(parameter, 4), stMember);
                    assembly.AddParameter(new AssemblyParameter(Field(parameter, 6), dataType, nBits)
                    {
                        DataSize = (int)Number(Field(parameter, 5), stMember),
                        HelpString = Field(parameter, 8),
                        IsReadOnly = (Number(Field(parameter, 3), stMember) & 0x10) != 0
                    });
                }
                _assemblies[entry.Key] = assembly;
            }
        }

        /// <summary>The instance of a path "20 04 24 nn" (class 4, the assembly object): nn; null for another path.</summary>
        static uint? Instance(string stPath)
        {
            string[] bytes = stPath.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 3 < bytes.Length; i++)
            {
                if (bytes[i] == "20" && bytes[i + 1] == "04" && bytes[i + 2] == "24")
                    return uint.Parse(bytes[i + 3], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            return null;
        }

        static string Field(List<string> fields, int nIndex)
        {
            return nIndex < fields.Count ? fields[nIndex] : string.Empty;
        }

        static long Number(string stText, string stEntry)
        {
            string st = stText.Trim();
            long lValue;
            bool bOk = st.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? long.TryParse(st.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out lValue)
                : long.TryParse(st, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue);
            if (!bOk)
                throw new FormatException("The entry " + stEntry + " of the EDS file has '" + stText + "' where a number belongs.");
            return lValue;
        }

        /// <summary>Reads the sections and their entries (fields with their quotes removed, texts in quotes kept whole).</summary>
        void Read(TextReader reader)
        {
            Dictionary<string, List<string>> section = null;
            StringBuilder entry = new StringBuilder();
            string stLine;
            while ((stLine = reader.ReadLine()) != null)
            {
                string stText = RemoveComment(stLine).Trim();
                if (entry.Length == 0 && stText.StartsWith("[", StringComparison.Ordinal) && stText.EndsWith("]", StringComparison.Ordinal))
                {
                    string stName = stText.Substring(1, stText.Length - 2).Trim();
                    if (!_sections.TryGetValue(stName, out section))
                    {
                        section = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                        _sections.Add(stName, section);
                    }
                    continue;
                }
                if (stText.Length == 0)
                    continue;
                entry.Append(' ').Append(stText);
                if (!EndsEntry(entry.ToString()))
                    continue;
                string stEntry = entry.ToString().Trim();
                entry.Clear();
                int nEquals = stEntry.IndexOf('=');
                if (nEquals < 0 || section == null)
                    throw new FormatException("An entry of the EDS file has no key or no section: '" + stEntry + "'.");
                section[stEntry.Substring(0, nEquals).Trim()] = Fields(stEntry.Substring(nEquals + 1, stEntry.Length - nEquals - 2));
            }
        }

        /// <summary>Whether the text ends with a ';' outside a text in quotes.</summary>
        static bool EndsEntry(string stText)
        {
            bool bInText = false;
            for (int i = 0; i < stText.Length; i++)
            {
                if (stText[i] == '"')
                    bInText = !bInText;
                else if (stText[i] == ';' && !bInText && i == stText.TrimEnd().Length - 1)
                    return true;
            }
            return false;
        }

        static List<string> Fields(string stValue)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool bInText = false;
            foreach (char c in stValue)
            {
                if (c == '"')
                    bInText = !bInText;
                else if (c == ',' && !bInText)
                {
                    fields.Add(field.ToString().Trim());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString().Trim());
            return fields;
        }

        static string RemoveComment(string stLine)
        {
            bool bInText = false;
            for (int i = 0; i < stLine.Length; i++)
            {
                if (stLine[i] == '"')
                    bInText = !bInText;
                else if (stLine[i] == '$' && !bInText)
                    return stLine.Substring(0, i);
            }
            return stLine;
        }
    }
}

// Stand-in of the host (IDE core) type CIPImporter: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>Imports a CIP device description (EDS file).</summary>
    public class CIPImporter
    {
        /// <summary>The EDS content of the stream as an ini file.</summary>
        public IniFile Import(Stream stream, string stFileName)
        {
            using (var sr = new StreamReader(stream))
            {
                return LoadCIPEDS(sr);
            }
        }

        /// <summary>Plain reading: "[Section]" lines and one "key=value;" entry a line; other lines are skipped.</summary>
        static IniFile LoadCIPEDS(StreamReader sr)
        {
            var iniFile = new IniFile();
            IniSection section = null;
            string stLine;
            while ((stLine = sr.ReadLine()) != null)
            {
                stLine = stLine.Trim();
                if (stLine.StartsWith("[") && stLine.EndsWith("]"))
                {
                    section = new IniSection();
                    section.SetSectionName(stLine.Substring(1, stLine.Length - 2));
                    iniFile.AddSection(section);
                    continue;
                }
                int nEquals = stLine.IndexOf('=');
                if (section != null && nEquals > 0 && stLine.EndsWith(";"))
                    section.AddSectionEntry(stLine.Substring(0, nEquals), stLine.Substring(nEquals + 1, stLine.Length - nEquals - 2));
            }
            return iniFile;
        }
    }
}

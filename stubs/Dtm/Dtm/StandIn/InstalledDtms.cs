// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System.Collections.Generic;
using System.IO;

namespace Dtm.StandIn
{
    /// <summary>The DTMs installed on the machine: those whose setup files (*.xml) are in the folder. A file that is no setup is left out.</summary>
    public static class InstalledDtms
    {
        public static List<DtmSetup> Find(string stFolder)
        {
            List<DtmSetup> setups = new List<DtmSetup>();
            if (string.IsNullOrEmpty(stFolder) || !Directory.Exists(stFolder))
                return setups;
            string[] files = Directory.GetFiles(stFolder, "*.xml");
            System.Array.Sort(files, System.StringComparer.Ordinal);
            foreach (string stFile in files)
            {
                try
                {
                    setups.Add(DtmSetup.Read(stFile));
                }
                catch (System.Exception)
                {
                    // not a DTM's setup: not installed
                }
            }
            return setups;
        }
    }
}

// Stand-in of the host (IDE core) type CodeMeterWebCommunicationManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// Talks to the licence server of a vendor to read and activate licence tickets. The licensing is outside this
    /// build: the stand-in reaches no licence server and activates nothing, every call is refused.
    /// </summary>
    public static class CodeMeterWebCommunicationManager
    {
        static string s_stUrl;

        public static void Initialize(string stUrl, Func<string, string> getTemporaryFileName)
        {
            s_stUrl = stUrl;
        }

        public static ITicketInformation GetTicketInformation(string stTicketId)
        {
            throw new LicenseNotFoundException(string.Format(
                "Licence ticket {0} could not be read from {1}: the stand-in host has no licensing.", stTicketId, s_stUrl));
        }

        public static void ActivateRegularTicketOnLocalDongle(string stTicketId, ICollection<uint> firmCodes, IEnumerable<int> licenseIds, CodeMeterDongleInfo dongleInfo)
        {
            throw new LicenseNotFoundException(string.Format(
                "Licence ticket {0} could not be activated on container {1}: the stand-in host has no licensing.", stTicketId, dongleInfo == null ? "" : dongleInfo.SerialNumber));
        }
    }
}

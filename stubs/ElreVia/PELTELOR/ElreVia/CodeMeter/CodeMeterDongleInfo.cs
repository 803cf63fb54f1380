// Stand-in of the host (IDE core) type CodeMeterDongleInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence container (dongle) found on the computer.</summary>
    public class CodeMeterDongleInfo
    {
        public CodeMeterDongleInfo(string stSerialNumber, string stDisplayName, bool bIsHardDongle)
        {
            SerialNumber = stSerialNumber;
            DisplayName = stDisplayName;
            IsHardDongle = bIsHardDongle;
        }

        public string SerialNumber { get; }

        public string DisplayName { get; }

        public bool IsHardDongle { get; }

        /// <summary>The container's id (a number) as the runtime gives it.</summary>
        public string ID { get; set; }
    }
}

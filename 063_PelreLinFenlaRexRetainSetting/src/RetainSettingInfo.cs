/*
 * Retain memory settings read from a root controller in MDev mode, holding current and default
 * start and end addresses plus alignment.
 */
namespace PelreLin.FenlaRex.RetainSetting
{
    public class RetainSettingInfo
    {
        public bool Enable { get; set; }

        public uint? StartAddress { get; set; }

        public uint? EndAddress { get; set; }

        public uint? MAddressAlign { get; set; }

        public uint? DeafultStartAddress { get; set; }

        public uint? DeafultEndAddress { get; set; }
    }
}

// Stand-in of the licence-dongle runtime API (not the real library): the handle, access and information records it passes.
using System;

namespace CodeMeter
{
    /// <summary>A handle of the runtime (the stand-in never gives one out).</summary>
    public class HCMSysEntry
    {
    }

    public class CmAccess
    {
        [Flags]
        public enum Option : uint
        {
            NONE = 0,
            LOCAL_ONLY = 0x0001,
            READONLY = 0x0010,
            REENTRANT = 0x0200,
            LASTERR_EX = 0x10000,
        }

        public Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public CmBoxInfo BoxInfo { get; set; }
    }

    public class CmAccess2
    {
        public CmAccess.Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint ProductItemReference { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public string Servername { get; set; }
    }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
    }

    public class CmBoxEntry
    {
        public string FirmItemText { get; set; }
    }

    public class CmBoxEntry2
    {
        public enum Status
        {
            cmCcNone = 0,
            cmCcRenewed = 1,
            cmCcReturned = 2,
        }

        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint ProductItemRef { get; set; }
        public uint ModuleRef { get; set; }
        public uint LicenseQuantity { get; set; }
        public Status TransferStatus { get; set; }
        public CmTime TransferBorrowExpirationTime { get; set; } = new CmTime();
        public CmTime ExpirationTime { get; set; } = new CmTime();
        public ushort TransferBoxMask { get; set; }
        public uint TransferSerialNumber { get; set; }
        public byte[] TransferId { get; set; } = new byte[0];
    }

    /// <summary>A point of time as the runtime counts it (seconds since 1 January 2000, UTC).</summary>
    public class CmTime
    {
        static readonly DateTime s_epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public CmTime()
        {
        }

        public CmTime(DateTime time)
        {
            SecondsSince01_01_2000 = (uint)Math.Max(0, (time.ToUniversalTime() - s_epoch).TotalSeconds);
        }

        public uint SecondsSince01_01_2000 { get; set; }

        public DateTime ToDateTime()
        {
            return s_epoch.AddSeconds(SecondsSince01_01_2000);
        }
    }

    public class CmTimeExtended : CmTime
    {
        public CmTimeExtended(DateTime time) : base(time)
        {
        }
    }

    public class CmLtTransferOptions
    {
        public enum eTransferType
        {
            NONE = 0,
            NET_AUTO_WORKLOAD_TRANSFER = 1,
        }

        public eTransferType TransferType { get; set; }
        public uint TransferDepth { get; set; }
        public uint MaxBorrowPeriod { get; set; }
    }

    public class CmEntryData
    {
        public uint Ctrl { get; set; }
        public uint DataLen { get; set; }
        public byte[] Data { get; set; } = new byte[0];
    }

    public static class CmConvert
    {
        public static CmGlobalEntryOption ToGlobalEntryOption(uint ctrl)
        {
            return (CmGlobalEntryOption)(ctrl & 0xffff);
        }
    }

    public class CmLtHistory
    {
        public enum HistoryStatus
        {
            cmHsNone = 0,
            cmHsBorrowed = 1,
            cmHsReturned = 2,
        }

        public HistoryStatus Status { get; set; }
        public byte[] TransferId { get; set; } = new byte[0];
    }

    public class CmNetInfoCluster
    {
        public uint FirmCode { get; set; }
        public uint ProductItemRef { get; set; }
        public uint Serial { get; set; }
        public ushort Mask { get; set; }
        public uint TotalLicenses { get; set; }
        public uint UsedLicenses { get; set; }
        public uint FreeLicenses { get; set; }
    }

    public class CmCredential
    {
        public string Username { get; set; }
    }

    public class CmNetInfoUserExt
    {
        public uint FirmCode { get; set; }
        public uint ProductItemRef { get; set; }
        public uint Serial { get; set; }
        public ushort Mask { get; set; }
        public string ClientAddress { get; set; }
        public CmCredential Credential { get; set; } = new CmCredential();
    }

    public class CmSystem
    {
    }

    public class CmLtRequest
    {
        public uint FirmCode { get; set; }
    }

    public class CmLtTransfer
    {
        [Flags]
        public enum Option : uint
        {
            NONE = 0,
            USE_BORROW_EXP_TIME_EXTENDED = 0x0100,
        }

        public Option Ctrl { get; set; }
        public CmTime BorrowExpirationTime { get; set; }
    }

    public class CmActLicenseInfo2
    {
        public uint FirmCode { get; set; }
        public string CmActId { get; set; }
        public uint TelephoneId { get; set; }
    }
}

// Written for this build (not shipped): the borrow manager's records of a container and a licence on a licence server.
using System;
using CodeMeter;

namespace LicenseManager
{
    /// <summary>How a licence takes part in borrowing.</summary>
    public enum CmLicenseBorrowType
    {
        /// <summary>A licence that cannot be borrowed.</summary>
        StandardLicense,
        /// <summary>A licence on a server that lends it to clients.</summary>
        BorrowServer,
        /// <summary>A licence borrowed from a server.</summary>
        BorrowClient,
    }

    /// <summary>A licence container on a server (mask and serial number).</summary>
    public class CmContainer
    {
        public CmContainer(string stName, ushort nMask, uint nSerial, CmServer server, Version version)
        {
            Name = stName;
            Mask = nMask;
            Serial = nSerial;
            Server = server;
            Version = version;
        }

        public string Name { get; }
        public ushort Mask { get; }
        public uint Serial { get; }
        public CmServer Server { get; }
        public Version Version { get; }

        public override string ToString()
        {
            string stNumber = string.Format("{0}-{1}", Mask, Serial);
            return string.IsNullOrEmpty(Name) ? stNumber : string.Format("{0} ({1})", Name, stNumber);
        }
    }

    /// <summary>A licence (product item) in a container, with its borrowing state and use.</summary>
    public class CmLicense
    {
        public CmLicense(CmContainer container, uint nFirmCode, uint nProductCode, uint nProductItemReference, uint nQuantity, CmLicenseBorrowType borrowType)
            : this(container, nFirmCode, nProductCode, nProductItemReference, nQuantity, borrowType, 0, string.Empty, 0)
        {
        }

        public CmLicense(CmContainer container, uint nFirmCode, uint nProductCode, uint nProductItemReference, uint nQuantity, CmLicenseBorrowType borrowType,
            uint nMaxBorrowPeriod, string stName, uint nBorrowedLicenses)
        {
            CmContainer = container;
            FirmCode = nFirmCode;
            ProductCode = nProductCode;
            ProductItemReference = nProductItemReference;
            Quantity = nQuantity;
            LicenseBorrowType = borrowType;
            MaxBorrowPeriod = nMaxBorrowPeriod;
            Name = stName;
            BorrowedLicenses = nBorrowedLicenses;
            Users = new string[0];
        }

        public CmContainer CmContainer { get; }
        public ushort Mask => CmContainer.Mask;
        public uint Serial => CmContainer.Serial;
        public uint FirmCode { get; }
        public uint ProductCode { get; }
        public uint ProductItemReference { get; }
        public uint Quantity { get; }
        public CmLicenseBorrowType LicenseBorrowType { get; }
        /// <summary>Longest time the licence may be borrowed, in seconds.</summary>
        public uint MaxBorrowPeriod { get; }
        public string Name { get; }
        public uint BorrowedLicenses { get; }
        public DateTime BorrowExpirationTime { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public uint TotalLicenses { get; private set; }
        public uint FreeLicenses { get; private set; }
        public uint UsedLicenses { get; private set; }
        public string[] Users { get; private set; }

        public void SetBorrowExpirationTime(CmTime time)
        {
            BorrowExpirationTime = time == null || time.SecondsSince01_01_2000 == 0 ? DateTime.MinValue : time.ToDateTime();
        }

        public void SetExpirationTime(CmTime time)
        {
            ExpirationTime = time == null || time.SecondsSince01_01_2000 == 0 ? DateTime.MinValue : time.ToDateTime();
        }

        public void SetLicenseStatus(uint nTotal, uint nFree, string[] users, uint nUsed)
        {
            TotalLicenses = nTotal;
            FreeLicenses = nFree;
            Users = users ?? new string[0];
            UsedLicenses = nUsed;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}:{2}) {3}", Name, FirmCode, ProductCode, CmContainer);
        }
    }
}

// Written for this build (not shipped): the entries of the update wizard's licence server and vendor lists.
namespace LicenseManager
{
    /// <summary>A licence server (of a vendor) to activate tickets at.</summary>
    internal class LicenseServer
    {
        public LicenseServer(string stName, string stUrl)
        {
            Name = stName;
            Url = stUrl;
        }

        public string Name { get; }
        public string Url { get; }

        public override string ToString()
        {
            return Url;
        }
    }

    /// <summary>A software vendor: its firm code and the mail address licences are asked for at.</summary>
    internal class SoftwareVendor
    {
        public SoftwareVendor(string stName, uint nFirmCode, string stMail)
        {
            Name = stName;
            FirmCode = nFirmCode;
            Mail = stMail;
        }

        public string Name { get; }
        public uint FirmCode { get; }
        public string Mail { get; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, FirmCode);
        }
    }
}

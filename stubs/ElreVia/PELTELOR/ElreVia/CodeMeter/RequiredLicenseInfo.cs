// Stand-in of the host (IDE core) type RequiredLicenseInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence that a plug-in needs and that was not found.</summary>
    public class RequiredLicenseInfo
    {
        public RequiredLicenseInfo(uint nProductCode, uint nVersion, string stTitle, string stDescription, string stCompany,
            string stType, string stDetailed, bool bOptional)
        {
            ProductCode = nProductCode;
            Version = nVersion;
            Title = stTitle;
            Description = stDescription;
            Company = stCompany;
            Type = stType;
            Detailed = stDetailed;
            Optional = bOptional;
        }

        public uint ProductCode { get; }

        public uint Version { get; }

        public string Title { get; }

        public string Description { get; }

        public string Company { get; }

        public string Type { get; }

        public string Detailed { get; }

        public bool Optional { get; }

        public override string ToString()
        {
            return string.Format("Missing licence: {0} ({1}), product code {2}, version {3}: {4}", Title, Company, ProductCode, Version, Description);
        }
    }
}

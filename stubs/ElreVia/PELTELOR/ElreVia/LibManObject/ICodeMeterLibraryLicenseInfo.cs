// Stand-in of the host (IDE core) type ICodeMeterLibraryLicenseInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library licence held in a CodeMeter container.</summary>
    public interface ICodeMeterLibraryLicenseInfo : ILibraryLicenseInfo
    {
        uint FirmCode { get; }

        uint ProductCode { get; }

        string ActivationUrl { get; }

        string ActivationMail { get; }
    }
}

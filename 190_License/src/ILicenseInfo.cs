// Missing file of this part (not shipped), written for this build with only the members its callers use.
namespace License
{
    /// <summary>General licence information of the program.</summary>
    public interface ILicenseInfo
    {
        /// <summary>True when the user has already tried to configure a licence.</summary>
        bool AlreadyTryConfigLicense { get; }
    }
}

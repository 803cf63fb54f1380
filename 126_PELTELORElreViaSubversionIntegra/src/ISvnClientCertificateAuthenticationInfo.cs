using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Interface for  <see cref="ClientCertificateAuthenticationInfo"/> </summary>
    [ReleasedInterface]
    public interface ISvnClientCertificateAuthenticationInfo : ISvnAuthenticationInfo
    {
        /// <summary> gets or sets the name and path of the certificate file </summary>
        string CertificateFile
        {
            // Being a plain string, nothing here stops it being set to null, an empty value or a
            // nonexistent path.
            get;
            set;
        }
    }
}

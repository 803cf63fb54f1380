/*
 * Holds a public key token and a verification flag, either filled from a zip file through
 * StrongName.GetInfo or set to defaults when no zip file is given.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Compression.Zip;

    internal class StrongNameInfo
    {
        public string PublicKeyToken { get; private set; }

        public bool IsVerified { get; private set; }

        public StrongNameInfo(ZipFile zipFile)
        {
            string strPublicKeyToken;
            bool bSignatureVerified;
            StrongName.GetInfo(zipFile, out strPublicKeyToken, out bSignatureVerified);
            this.PublicKeyToken = strPublicKeyToken;
            this.IsVerified = bSignatureVerified;
        }

        /// <summary>
        /// With no zip file, the token is null but IsVerified is still true.
        /// </summary>
        public StrongNameInfo()
        {
            this.PublicKeyToken = null;
            this.IsVerified = true;
        }
    }
}

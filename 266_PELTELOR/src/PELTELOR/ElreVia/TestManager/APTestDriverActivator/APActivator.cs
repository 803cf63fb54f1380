using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    /// <summary>
    /// Represents the unlockable feature for using a <see cref="AP.APTestDriver.Interop.IAPTestDriver"/> and the related plugs.
    /// This class is a singleton and non-interface because it is intended for use only from this localization.
    /// </summary>
    public class APActivator
    {
        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";
        /// <summary>
        /// Only the public half of the RSA key is embedded, so this class can verify an activation
        /// signature but cannot produce one.
        /// </summary>
        private const string PUB_XML = "<RSAKeyValue>" +
    "<Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9AS" +
    "vF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7W" +
    "OavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus>" +
    "<Exponent>AQAB</Exponent>" +
    "</RSAKeyValue>";

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Not supported by build tools")]
        private static readonly Lazy<APActivator> m_singleton = new Lazy<APActivator>(() => { return new APActivator(); });

        /// <summary>
        /// Gets the singleton instance for all resources from this localization.
        /// </summary>
        public static APActivator Singleton
        {
            get
            {
                return m_singleton.Value;
            }
        }

        private readonly RSA m_rsa = RSA.Create();

        private APActivator()
        {
            // The key is loaded once in the private constructor, and every later check through the
            // singleton reuses it.
            m_rsa.FromXmlString(PUB_XML);
        }

        /// <summary>
        /// Checks whether a valid feature activation key is installed on this system.
        /// </summary>
        /// <returns><c>true</c> if a valid feature activation key is installed; otherwise <c>false</c>.</returns>
        public bool CheckForActiveActivator()
        {
            // The plug-in GUID declared on this assembly is the message that must carry a valid
            // signature.
            var allGuidAttributes = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
            if (!allGuidAttributes.Any())
            {
                return false;
            }

            // Exactly one GUID attribute is required, because several would leave it unclear which
            // GUID was signed.
            if (allGuidAttributes.Length != 1)
            {
                return false;
            }

            var guidAttr = allGuidAttributes.FirstOrDefault() as PlugInGuidAttribute;
            if (guidAttr == null)
            {
                return false;
            }

            var guid = guidAttr.Guid;
            if (guid == Guid.Empty)
            {
                return false;
            }

            // When no activator plug-in is installed, the feature stays locked instead of failing.
            if (SharedAPEnvironment.APTestDriverActivatorOrNull == null)
            {
                return false;
            }

            // The signature must cover the raw 16 GUID bytes and be verified as SHA-256 with
            // PKCS#1 v1.5 padding. Any other encoding or scheme makes the check return false.
            var msg = guid.ToByteArray();
            var sig = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(msg);
            return m_rsa.VerifyData(msg, sig, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}

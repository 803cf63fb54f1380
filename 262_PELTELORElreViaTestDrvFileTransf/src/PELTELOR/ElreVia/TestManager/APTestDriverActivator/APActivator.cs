/*
 * Decides whether the test driver may run. It checks that this assembly carries exactly one
 * non-empty plug-in GUID, and that an injected activator returns an RSA signature over that GUID's
 * bytes which verifies against the embedded public key. The constructor loads the key into the RSA
 * instance before any check. CheckForActiveActivator then reads the attribute, fetches the
 * activator from SharedAPEnvironment, asks it to sign the GUID bytes and verifies the result with
 * SHA-256 and PKCS#1 v1.5 padding. Each missing piece short-circuits to false.
 */
namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

    public class APActivator
    {
        private readonly RSA m_rsa = RSA.Create();

        /// <summary>
        /// Holds only a modulus and an exponent, so this RSA instance can verify signatures but
        /// cannot create them.
        /// </summary>
        private const string PUB_XML = "<RSAKeyValue><Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";

        private static Lazy<APActivator> m_singleton => new Lazy<APActivator>(() =>
                                                                                   {
                                                                                           return new APActivator();
                                                                                   });

        public static APActivator Singleton => m_singleton.Value;

        private APActivator()
        {
            m_rsa.FromXmlString(PUB_XML);
        }

        public bool CheckForActiveActivator()
        {
            object[] attributes = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), inherit: false);
            if(!attributes.Any())
            {
                return false;
            }

            if(attributes.Length != 1)
            {
                return false;
            }

            if(attributes.FirstOrDefault() is not PlugInGuidAttribute plugInGuid)
            {
                return false;
            }

            Guid guid = plugInGuid.Guid;
            if (guid == Guid.Empty)
            {
                return false;
            }

            if (SharedAPEnvironment.APTestDriverActivatorOrNull is null)
            {
                return false;
            }

            // Guid.ToByteArray gives the mixed little-endian layout, so the signer must have
            // signed these same 16 bytes, not the GUID's text form.
            byte[] guidBytesLittleEndian = guid.ToByteArray();
            byte[] signature = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(guidBytesLittleEndian);

            return m_rsa.VerifyData(guidBytesLittleEndian, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}

/*
 * Checks whether a test-driver activator component is present and genuine by asking it to sign
 * this assembly's plug-in GUID. The signature is then verified against an RSA public key loaded
 * once into the lazily created singleton. The check fails at the first missing step: no single
 * non-empty PlugInGuid attribute, no activator injected, or a signature that does not verify.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    public class APActivator
    {
        /// <summary>
        /// RSA public key in .NET XML form, loaded into m_rsa by the private constructor.
        /// </summary>
        private const string PUB_XML = "<RSAKeyValue><Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";

        private static readonly Lazy<APActivator> m_singleton = new Lazy<APActivator>(() => new APActivator());

        public static APActivator Singleton => m_singleton.Value;

        private readonly RSA m_rsa = RSA.Create();

        private APActivator()
        {
            m_rsa.FromXmlString(PUB_XML);
        }

        /// <summary>
        /// check if activator plugin is available in current AP
        /// we expect:
        ///  * exactly one PlugInGUID attribute
        ///  * activator component signs his own guid
        ///  * signature matches the PUB_XML
        /// </summary>
        public bool CheckForActiveActivator()
        {
            // Reads the attributes from the assembly that defines APActivator, not from the
            // caller's assembly.
            var guidAttrs = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
            if (!guidAttrs.Any())
            {
                // missing or corrupt PlugInGUID attribute
                return false;
            }

            if (guidAttrs.Length != 1)
            {
                // multiple PlugInGUID attributes declared
                return false;
            }

            var guidAttr = guidAttrs.FirstOrDefault() as PlugInGuidAttribute;
            if (guidAttr == null)
            {
                // unexpected attribute type
                return false;
            }

            var guid = guidAttr.Guid;
            if (guid == Guid.Empty)
            {
                // empty attribute value
                return false;
            }

            if (SharedAPEnvironment.APTestDriverActivatorOrNull == null)
            {
                // no activator in use
                return false;
            }

            // Guid.ToByteArray yields 16 bytes in the GUID's mixed-endian layout, and the
            // activator must sign this exact byte sequence.
            var message = guid.ToByteArray();
            var signature = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(message);

            // Hashes the message with SHA-256 and checks the PKCS#1 v1.5 signature. It returns
            // false on a mismatch.
            return m_rsa.VerifyData(
                message,
                signature,
                HashAlgorithmName.SHA256,
                RSASignaturePadding.Pkcs1);
        }
    }
}

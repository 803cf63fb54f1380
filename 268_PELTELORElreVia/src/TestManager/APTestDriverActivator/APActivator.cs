/*
 * Decides whether the test driver is enabled. It reads this assembly's plug-in GUID, has an
 * optional activator component return a signature for it, and checks that signature against an
 * embedded RSA public key. Any missing piece gives false instead of an exception.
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
        #region Constants

        private const string PUB_XML = "<RSAKeyValue><Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";

        #endregion

        /// <summary>
        /// Sinlgeton
        /// </summary>
        #region Singleton

        private static readonly Lazy<APActivator> m_singleton = new Lazy<APActivator>(() => new APActivator());

        public static APActivator Singleton => m_singleton.Value;

        #endregion


        /// <summary>
        /// Only a public key is loaded into this instance, so it can verify signatures but cannot
        /// produce them.
        /// </summary>
        private readonly RSA m_rsa = RSA.Create();

        /// <summary>
        /// The constructor is private, so the key import runs once, when the Lazy singleton is
        /// first read.
        /// </summary>
        private APActivator()
        {
            // Init RSA Key
            m_rsa.FromXmlString(PUB_XML);
        }

        /// <summary>
        /// The check passes only if there is exactly one PlugInGuidAttribute with a non-empty GUID,
        /// and an activator is present.
        /// </summary>
        public bool CheckForActiveActivator()
        {
            var att = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), inherit: false);
            if (!att.Any())
                return false;
            if (att.Length != 1)
                return false;
            if (!(att.FirstOrDefault() is PlugInGuidAttribute plugInAttribute))
                return false;
            var guid = plugInAttribute.Guid;
            if (guid == Guid.Empty)
                return false;

            var activator = SharedAPEnvironment.APTestDriverActivatorOrNull;
            if (null == activator)
                return false;

            // Guid.ToByteArray gives 16 bytes with the first three fields little-endian. The
            // signer must have signed these same bytes, hashed with SHA-256 and padded with PKCS#1
            // v1.5.
            var guidBytes = guid.ToByteArray();
            var signature = activator.GetSignature(guidBytes);
            return m_rsa.VerifyData(guidBytes, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}

/*
 * Decides whether the test driver is activated by checking a signature. It reads the single
 * PlugInGuid attribute of this assembly and asks a shared activator, resolved through dependency
 * injection, to sign the GUID's bytes. It then verifies that signature against the embedded RSA
 * public key. SharedAPEnvironment builds its DependencyBag lazily, and Reset swaps in a new lazy,
 * so the next access injects a fresh bag.
 */
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    public class APActivator
    {
        private const string PUB_XML = "<RSAKeyValue><Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";
        private static Lazy<APActivator> m_singleton => new Lazy<APActivator>(() => { return new APActivator(); });
        public static APActivator Singleton => m_singleton.Value;

        private readonly RSA m_rsa = RSA.Create();
        private APActivator()
        {
            // Only the public key is loaded, so this instance can verify signatures but not create
            // them.
            m_rsa.FromXmlString(PUB_XML);
        }

        public bool CheckForActiveActivator()
        {
            var attributes = this.GetType().Assembly.GetCustomAttributes(typeof(Core.Components.PlugInGuidAttribute), false);
            if (!attributes.Any())
            {
                return false;
            }

            // More than one PlugInGuid attribute is treated as not activated, just like having
            // none.
            if (attributes.Length != 1)
            {
                return false;
            }
            var attribute = attributes.FirstOrDefault() as Core.Components.PlugInGuidAttribute;
            if(attribute is null)
            {
                return false;
            }
            var plugInGuid = attribute.Guid;
            if (plugInGuid == Guid.Empty)
            {
                return false;
            }
            if (SharedAPEnvironment.APTestDriverActivatorOrNull is null)
            {
                return false;
            }
            // The signed data is the GUID's 16-byte array form, so the activator must sign exactly
            // these bytes.
            byte[] buffer = plugInGuid.ToByteArray();
            var actSignature = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(buffer);
            // Verification hashes the buffer with SHA-256 and uses PKCS#1 v1.5 padding; a
            // signature made any other way, or over other bytes, gives false.
            bool success = m_rsa.VerifyData(buffer, actSignature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return success;
        }
    }

    internal static class SharedAPEnvironment
    {
        public static IAPTestDriverActivator APTestDriverActivatorOrNull => s_bag.Value.APTestDriverActivatorProvider.Value;

        public static void Reset()
        {
            // Replaces the lazy rather than the bag, so no injection happens until
            // APTestDriverActivatorOrNull is read again.
            s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        }
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }
}

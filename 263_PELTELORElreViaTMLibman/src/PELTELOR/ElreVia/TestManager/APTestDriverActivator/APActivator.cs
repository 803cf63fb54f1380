/*
 * Decides whether the test driver is enabled by checking a signature over this assembly's plug-in
 * GUID. CheckForActiveActivator reads the single PlugInGuidAttribute on the assembly. It passes
 * the GUID bytes to an optional host activator, which returns a signature. That signature is
 * verified against an embedded RSA public key using SHA-256 and PKCS#1 padding.
 * SharedAPEnvironment resolves the activator through its own lazily injected DependencyBag, and
 * Reset discards that bag so the next access injects again.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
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

        private static Lazy<APActivator> m_singleton
        {
            get { return new Lazy<APActivator>(() => { return new APActivator(); }); }
        }
        
        public static APActivator Singleton { get { return m_singleton.Value; } }

        /// <summary>
        /// Loads the embedded public key into m_rsa; the key never changes after construction.
        /// </summary>
        private APActivator()
        {
            m_rsa.FromXmlString(PUB_XML);
        }

        /// <summary>
        /// Returns false on every failed step (zero or several attributes, an empty GUID or no
        /// activator) and returns true only when the signature verifies.
        /// </summary>
        public bool CheckForActiveActivator()
        {
            var attribute_info = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
            if (!attribute_info.Any())
            {
                return false;
            }
            if (attribute_info.Length != 1)
            {
                return false;
            }
            var attribute = attribute_info.FirstOrDefault() as PlugInGuidAttribute;
            if (attribute == null)
            {
                return false;
            }
            var guid = attribute.Guid;
            if (guid == Guid.Empty)
            {
                return false;
            }
            if (SharedAPEnvironment.APTestDriverActivatorOrNull == null)
            {
                return false;
            }
            // The same byte array is both sent for signing and verified, so both sides sign
            // Guid.ToByteArray order rather than the GUID's text form.
            var guidBytes = guid.ToByteArray();
            var signature = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(guidBytes);
            return m_rsa.VerifyData(guidBytes, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// Created by the field initializer, so it exists before the constructor calls
        /// FromXmlString.
        /// </summary>
        private readonly RSA m_rsa = RSA.Create();
    }

    static class SharedAPEnvironment
    {
        public static IAPTestDriverActivator APTestDriverActivatorOrNull { get { return s_bag.Value.APTestDriverActivatorProvider.Value; } }

        /// <summary>
        /// Replaces the Lazy instead of clearing it, so the next property read creates a new bag
        /// and runs injection again.
        /// </summary>
        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }

        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injected with Optional = true, matching the OrNull name of the property that exposes it.
        /// </summary>
        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        { }
    }
}

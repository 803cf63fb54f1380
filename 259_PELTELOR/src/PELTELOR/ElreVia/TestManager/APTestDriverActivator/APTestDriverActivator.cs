/*
 * Decides whether the test driver is enabled. The check reads the one PlugInGuid attribute on this
 * assembly and asks an optionally injected activator to sign the GUID bytes. It then verifies that
 * signature against an embedded RSA public key, using SHA-256 and PKCS#1 padding.
 * SharedAPEnvironment and DependencyBag here supply that activator through injection, and Reset
 * forces the next access to inject it again.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    public class APActivator
    {
        /// <summary>
        /// Only a public key, as modulus and exponent, in the XML form that FromXmlString reads, so
        /// this object can verify signatures but not make them.
        /// </summary>
        private const string PUB_XML = "<RSAKeyValue>" +
            "<Modulus>" +
            "vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpO" +
            "UGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8h" +
            "lrIoaZCO8iE=" +
            "</Modulus>" +
            "<Exponent>AQAB</Exponent>" +
            "</RSAKeyValue>";
        /// <summary>
        /// Message text offered to callers; it is not used in this class.
        /// </summary>
        public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";

        private static Lazy<APActivator> m_singleton
        {
            get
            {
                return new Lazy<APActivator>(() => new APActivator());
            }
        }
        public static APActivator Singleton { get { return m_singleton.Value; } }

        /// <summary>
        /// RSA.Create returns the platform's default RSA implementation, which the constructor
        /// loads with the public key.
        /// </summary>
        readonly RSA m_rsa = RSA.Create();

        private APActivator()
        {
            m_rsa.FromXmlString(PUB_XML);
        }

        /// <summary>
        /// Each check returns false as soon as it fails; true comes only from a signature that
        /// verifies.
        /// </summary>
        public bool CheckForActiveActivator()
        {
            var attrs = this.GetType().Assembly.GetCustomAttributes(
            typeof(PlugInGuidAttribute), false);
            if (!attrs.Any())
                return false;

            var attributes = attrs.ToList();
            // Exactly one attribute is required; several also count as not activated.
            if(attributes.Count != 1)
                return false;

            var attr = attrs.FirstOrDefault() as PlugInGuidAttribute;
            if (attr == null)
                return false;

            var guid = attr.Guid;
            if(guid == Guid.Empty)
                return false;

            if (SharedAPEnvironment.APTestDriverActivatorOrNull == null)
                return false;

            // The same byte array is sent for signing and used for verification, so the signer
            // must sign the bytes as laid out by Guid.ToByteArray.
            byte[] guidAsByteArray = guid.ToByteArray();
            byte[] sig = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(guidAsByteArray);
            // VerifyData hashes the GUID bytes with SHA-256 itself and returns false when the
            // signature does not match.
            return m_rsa.VerifyData(guidAsByteArray, sig, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    /// <summary>
    /// Because C# looks in the enclosing namespace before imported ones, APActivator uses this
    /// class and not the SharedAPEnvironment from TestDriverProjectsShared.
    /// </summary>
    internal static class SharedAPEnvironment
    {
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IAPTestDriverActivator APTestDriverActivatorOrNull { get { return s_bag.Value.APTestDriverActivatorProvider.Value; } }
        /// <summary>
        /// Swaps in a new Lazy, so the next access runs injection again; objects returned before
        /// stay as they were.
        /// </summary>
        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        void IDependencyInjectable.InjectionComplete()
        {
        }

        /// <summary>
        /// Optional = true lets injection finish without an activator, which matches the OrNull
        /// property above.
        /// </summary>
        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }
    }
}

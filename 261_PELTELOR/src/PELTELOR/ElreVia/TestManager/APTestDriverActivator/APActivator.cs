using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
	/// <summary>
	/// This class checks if the activator can be found and checks its validity.
	/// </summary>
	public class APActivator
	{
		/// <summary>
		/// The public key shared with the activator
		/// </summary>
		private const string PUB_XML = "<RSAKeyValue><Modulus>vfZpzn11DEjRM/TZhCkzekIjHJABS+EhefAIXMRLy5jU4n71oKWcSF9C8S6b9ASvF7afnkDfBg+N+mpOUGERCKR6wjiiO6r7Fz7MGFc1ZoVaCzJA7R0CsQQfihgYylgNzS+k7WOavCtzIsLtL15L5OBHnAf9Vm8hlrIoaZCO8iE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		public const string ACTIVATOR_UNAVAILABLE = "TestDriver is not enabled.";

		/// <summary>
		/// Not exclusive, but thread-safe singleton access (“Double-Checked Locking is broken” issue)
		/// </summary>
		private static Lazy<APActivator> m_singleton = new Lazy<APActivator>(() => new APActivator());
		/// <summary>
		/// Instance of the APActivator, created at the first use
		/// </summary>
		public static APActivator Singleton { get { return m_singleton.Value; } }

		/// <summary>
		/// Holds only the public key loaded in the constructor, so this instance can verify
		/// signatures but never create them.
		/// </summary>
		private readonly RSA m_rsa = RSA.Create();

		private APActivator()
		{
			m_rsa.FromXmlString(PUB_XML);
		}

		/// <summary>
		/// Checks, if the activator attribute can be found and the signature is verified
		/// </summary>
		public bool CheckForActiveActivator()
		{
			// Reads the plug-in GUID attribute from this assembly itself; the signature below is
			// checked over that GUID.
			Object[] attributes = GetType().Assembly.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
			if (!attributes.Any())
			{
				return false;
			}
			// Exactly one attribute is accepted; zero or several make the activator count as
			// inactive.
			if (attributes.Length != 1)
			{
				return false;
			}
			PlugInGuidAttribute attribute = attributes.FirstOrDefault() as PlugInGuidAttribute;
			if (attribute == null)
			{
				return false;
			}
			Guid componentGuid = attribute.Guid;
			// An empty GUID is rejected before asking the activator for a signature.
			if (componentGuid == Guid.Empty)
			{
				return false;
			}
			// The activator is injected as optional, so its absence yields false instead of an
			// exception.
			if (SharedAPEnvironment.APTestDriverActivatorOrNull == null)
			{
				return false;
			}
			// The signed bytes are Guid.ToByteArray(), whose byte order differs from the text
			// form, so the signing side must use the same 16 bytes.
			var guidBytes = componentGuid.ToByteArray();
			var guidSignature = SharedAPEnvironment.APTestDriverActivatorOrNull.GetSignature(guidBytes);
			// The signature must be PKCS#1 v1.5 over SHA-256 of the GUID bytes; any other scheme
			// fails verification and returns false.
			return m_rsa.VerifyData(guidBytes, guidSignature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
		}
	}
}

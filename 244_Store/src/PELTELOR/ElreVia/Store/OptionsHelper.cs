/*
 * Reads and writes the store's persisted settings in the option storage under the local machine
 * root, with each group in its own subkey. Store and proxy login names and passwords go through
 * Encryption with the key built by GetKey, while the proxy URI, store location and rating flag are
 * stored as they are. Each getter returns a default of empty string, false or International when
 * the value is absent or of another type.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.Store
{
	internal static class OptionsHelper
	{
		private static readonly string SUB_KEY = "{D98E5B05-EF4B-44FE-BF6A-B8C463973EC4}";
		private static readonly string STORE_LOGINNAME = "{F2295B70-656B-4CED-89C4-494C1A9A164A}";
		private static readonly string STORE_PASSWORD = "{4E36A030-C345-46D7-BE11-7DED412A9ED5}";

		private static readonly string PROXY_SUB_KEY = "{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}";
		private static readonly string PROXY_URI = "ProxyUri";
		private static readonly string PROXY_USERNAME = "{F30128CE-B9B4-49F4-B1E0-B97DBC6684F8}";
		private static readonly string PROXY_PASSWORD = "{703C4CEE-8211-49BB-A1E6-3AFD7FB6E772}";

		private static readonly string SUB_KEY_RATING_SCHEDULER = "{717FF764-BC0D-4052-A7CF-BF5059A78206}";
		private static readonly string SUPPRESS_RATING_REMINDER = "SuppressRatingReminderDialog";

		private static readonly string STORE_LOCATION = "{C24E939B-DBBB-4EDE-813A-8CFC8057B682}";

		public static string StoreLoginname
		{
			get
			{
			    // The stored value is encrypted text, so reading decrypts it with a key built the
			    // same way as when it was written.
			    return OptionKey.HasValue(STORE_LOGINNAME, typeof (string)) ? Encryption.DecryptString((string) OptionKey[STORE_LOGINNAME], GetKey()) : string.Empty;
			}
			set
			{
                OptionKey[STORE_LOGINNAME] = Encryption.EncryptString(value, GetKey());
			}
		}

		public static string StorePassword
		{
			get
			{
                return OptionKey.HasValue(STORE_PASSWORD, typeof(string)) ? Encryption.DecryptString((string)OptionKey[STORE_PASSWORD], GetKey()) : string.Empty;
			}
			set
			{
                OptionKey[STORE_PASSWORD] = Encryption.EncryptString(value, GetKey());
			}
		}

        public static bool SuppressRatingReminder
        {
            get
            {
                return OptionKeyRatingScheduler.HasValue(SUPPRESS_RATING_REMINDER, typeof(bool)) ? (bool)OptionKeyRatingScheduler[SUPPRESS_RATING_REMINDER] : false;
            }
            set
            {
                OptionKeyRatingScheduler[SUPPRESS_RATING_REMINDER] = value;
            }
        }

        /// <summary>
        /// True when either the login or the password is non-empty; each check decrypts the stored
        /// value.
        /// </summary>
        public static bool HasAccountOptions()
		{
			return (!string.IsNullOrEmpty(StoreLoginname) || !string.IsNullOrEmpty(StorePassword));
		}

		/// <summary>
		/// Builds the key from a fixed prefix, the domain name, a slash and the user name, so the
		/// key differs per account. For domain DOMAIN and user user, the suffix is DOMAIN/user. If
		/// a lookup throws, an empty string takes its place, giving for example the prefix plus
		/// /user.
		/// </summary>
		private static string GetKey()
		{
            StringBuilder builder = new StringBuilder("{A32F84D7-2A1E-40ED-A9CC-65065DD6BE20}");

            String UserDomainName = String.Empty;
            try
            {
                UserDomainName = Environment.UserDomainName;
            }
            catch (System.Exception)
            {
            }
            builder.Append(UserDomainName);

            builder.Append("/");

            String UserName = String.Empty;
            try
            {
                UserName = Environment.UserName;
            }
            catch (System.Exception)
            {
            }
            builder.Append(UserName);

            return builder.ToString();
		}

		public static string ProxyUri
		{
			get
			{
                // Stored unencrypted, unlike the proxy username and password below.
                return OptionProxyKey.HasValue(PROXY_URI, typeof(string)) ? (string)OptionProxyKey[PROXY_URI] : string.Empty;
			}
			set
			{
                OptionProxyKey[PROXY_URI] = value;
			}
		}

		public static string ProxyUsername
		{
			get
			{
                return OptionProxyKey.HasValue(PROXY_USERNAME, typeof(string)) ? Encryption.DecryptString((string)OptionProxyKey[PROXY_USERNAME], GetKey()) : string.Empty;
			}
			set
			{
                OptionProxyKey[PROXY_USERNAME] = Encryption.EncryptString(value, GetKey());
			}
		}

		public static string ProxyPassword
		{
			get
			{
                return OptionProxyKey.HasValue(PROXY_PASSWORD, typeof(string)) ? Encryption.DecryptString((string)OptionProxyKey[PROXY_PASSWORD], GetKey()) : string.Empty;
			}
			set
			{
                OptionProxyKey[PROXY_PASSWORD] = Encryption.EncryptString(value, GetKey());
			}
		}

        public static IOptionKey OptionKeyRatingScheduler
		{
			get
			{
                // Each access asks the root for the subkey again, so no key object is cached
                // between calls.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(SUB_KEY_RATING_SCHEDULER);
			}
		}

        private static IOptionKey OptionKey
		{
			get
			{
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(SUB_KEY);
			}
		}

        private static IOptionKey OptionProxyKey
		{
			get
			{
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(PROXY_SUB_KEY);
			}
		}

		/// <summary>
		/// Stored as an int. An absent or non-int value falls back to International.
		/// </summary>
		internal static StoreLocation StoreLocation
		{
			get
			{
                return OptionKey.HasValue(STORE_LOCATION, typeof(int)) ? (StoreLocation)OptionKey[STORE_LOCATION] : StoreLocation.International;
			}
			set
			{
                OptionKey[STORE_LOCATION] = (int)value;
			}
		}
	}
}

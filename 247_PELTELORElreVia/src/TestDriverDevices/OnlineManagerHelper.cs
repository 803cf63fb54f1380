/*
 * Hands user names and passwords to the online manager during test execution, either per device
 * object or as one default for every device. Each static entry point fetches one
 * LoginPasswordProvider from the execution context's test-suite scope, creating and registering it
 * on first use, and then changes the credentials it holds. When the online manager later asks for
 * credentials, the provider answers from that state: the entry for the exact device first,
 * otherwise the default, otherwise it declines. The fallback source kinds are kept on the same
 * provider and read back through its interface property.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.TestManager.Execution;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestDriverDevices
{

    internal static class OnlineManagerHelper
    {

        /// <summary>
        /// Stores a credential for one device, keyed by the stub's project handle and object GUID;
        /// for that device it takes precedence over the default.
        /// </summary>
        internal static void SetSpecificUsernameAndPassword(IExecutionContext context, IMetaObjectStub mos, string stUserName, string stPassWord)
        {
            LoginPasswordProvider.CreateOrFetch(context).SetSpecificUsernameAndPassword(mos, stUserName, stPassWord);
        }

        /// <summary>
        /// Sets the credential used for any device without its own entry; a second call replaces
        /// the earlier default.
        /// </summary>
        internal static void SetDefaultUsernameAndPassword(IExecutionContext context, string stUserName, string stPassWord)
        {
            LoginPasswordProvider.CreateOrFetch(context).SetDefaultUsernameAndPassword(stUserName, stPassWord);
        }

        /// <summary>
        /// Drops the default and every per-device entry, but the provider stays registered, so
        /// later requests are declined until new credentials are set.
        /// </summary>
        internal static void ClearAll(IExecutionContext context)
        {
            LoginPasswordProvider.CreateOrFetch(context).ClearAll();
        }

        /// <summary>
        /// Removes only this device's entry; if a default is set, that device falls back to it
        /// afterwards.
        /// </summary>
        internal static void ClearSpecificUsernameAndPassword(IExecutionContext context, IMetaObjectStub mos)
        {
            LoginPasswordProvider.CreateOrFetch(context).ClearSpecificUsernameAndPassword(mos);
        }

        internal static void ClearDefaultUsernameAndPassword(IExecutionContext context)
        {
            LoginPasswordProvider.CreateOrFetch(context).ClearDefaultUsernameAndPassword();
        }

        /// <summary>
        /// The value is stored on the provider and returned by its PermittedSourceKindsForFallback
        /// getter whenever the online manager reads it.
        /// </summary>
        public static void SetPermittedSourceKindsForFallback(IExecutionContext context, CredentialSourceKind kind)
        {
            LoginPasswordProvider.CreateOrFetch(context).PermittedSourceKindsForFallback = kind;
        }



        /// <summary>
        /// Answers credential requests for the test suite from two pieces of state: a default
        /// credential and a dictionary keyed by (project handle, object GUID). Both start null and
        /// are only filled by the Set methods.
        /// </summary>
        private class LoginPasswordProvider : IDisposable, ITemporaryLoginCredentialsContext
        {
            private readonly IDisposable _subscription;
            private UserPasswordCredentials _defaultCredentials;
            private Dictionary<Tuple<int, Guid>, UserPasswordCredentials> _specificCredentials;

            /// <summary>
            /// Starts as the value cast from -1 and is changed only through
            /// PermittedSourceKindsForFallback, which reads and writes this same field.
            /// </summary>
            internal CredentialSourceKind AuthFallbackModes = (CredentialSourceKind)(-1);

            internal LoginPasswordProvider()
            {
                var onlineManager = APEnvironment.OnlineMgr;

                // Registers this instance with the online manager as the temporary login
                // credentials context; the returned handle is kept so Dispose can end the
                // registration.
                _subscription = onlineManager.SetTemporaryLoginCredentialsContext(this);

            }

            /// <summary>
            /// Looks the provider up in test-suite scope under a fixed key and, when the lookup
            /// yields no LoginPasswordProvider, constructs one and adds it under that key, so all
            /// calls within one suite share the same credentials. Because construction registers
            /// with the online manager, the first call of any wrapper, even a clear, performs that
            /// registration.
            /// </summary>
            internal static LoginPasswordProvider CreateOrFetch(IExecutionContext context)
            {
                LoginPasswordProvider provider = context.ScopeObjects.Get("TestDriverDevices_LoginPasswordProvider", Scope.TestSuite) as LoginPasswordProvider;
                
                if (provider == null)
                {
                    provider = new LoginPasswordProvider();
                    context.ScopeObjects.Add("TestDriverDevices_LoginPasswordProvider", provider, Scope.TestSuite);
                }

                return provider;
            }

            /// <summary>
            /// Answers only when the request is for a device and accepts basic credentials;
            /// otherwise it returns false and leaves args.Credentials untouched. Example: with a
            /// default set and an entry for (1, G), a request for device (1, G) gets the entry, one
            /// for (2, G) gets the default, and without a default the second returns false.
            /// </summary>
            public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
            {
                //Our intended login, our intended password

                if (args is IProvideDeviceCredentialsArgs dargs && args.SupportedCredentialTypes.HasFlag(CredentialsType.Basic))
                {

                    UserPasswordCredentials creds;
                    // The key is built from the same two values as in
                    // SetSpecificUsernameAndPassword; any other pairing would never find stored
                    // entries.
                    if (_specificCredentials != null && _specificCredentials.TryGetValue(Tuple.Create(dargs.DeviceObjectProjectHandle, dargs.DeviceObjectGuid), out creds))
                    {
                        args.Credentials = creds;
                        return true;
                    }
                    else
                    {
                        if (_defaultCredentials != null)
                        {
                            args.Credentials = _defaultCredentials;
                            return true;
                        }
                    }
                }

                return false;

            }

            public CredentialSourceKind PermittedSourceKindsForFallback
            {
                get => AuthFallbackModes;
                set => AuthFallbackModes = value;
            }

            public void Dispose()
            {
                _subscription.Dispose();
            }

            internal void ClearAll()
            {
                _defaultCredentials = null;
                _specificCredentials = null;
            }

            internal void ClearDefaultUsernameAndPassword()
            {
                _defaultCredentials = null;
            }

            internal void ClearSpecificUsernameAndPassword(IMetaObjectStub mos)
            {
                if (_specificCredentials != null)
                {
                    // Removing an absent key does nothing, and a null dictionary means no entries
                    // exist yet.
                    _specificCredentials.Remove(System.Tuple.Create(mos.ProjectHandle, mos.ObjectGuid));
                }   
            }

            internal void SetDefaultUsernameAndPassword(string stUserName, string stPassWord)
            {
                _defaultCredentials = new UserPasswordCredentials()
                {
                    Username = stUserName,
                    Password = stPassWord
                };
            }

            internal void SetSpecificUsernameAndPassword(IMetaObjectStub mos, string stUserName, string stPassWord)
            {
                // Created lazily because ClearAll resets the dictionary to null.
                if (_specificCredentials == null)
                {
                    _specificCredentials = new Dictionary<Tuple<int, Guid>, UserPasswordCredentials>();
                }

                // The indexer overwrites an existing entry for the same device instead of throwing
                // as Add would.
                _specificCredentials[Tuple.Create(mos.ProjectHandle, mos.ObjectGuid)] = new UserPasswordCredentials()
                {
                    Username = stUserName,
                    Password = stPassWord
                };

            }



        }
    }
}

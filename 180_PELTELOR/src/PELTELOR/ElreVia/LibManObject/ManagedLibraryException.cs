using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Base of all Managed library exceptions
    /// </summary>
    public abstract class ManagedLibraryException : ApplicationException
    {
        /// <summary>
        /// Kept only to supply its Message to the text; it is not handed to the base as
        /// InnerException.
        /// </summary>
        private Exception _reason;

        /// <summary>CTOR</summary>
        /// <param name="reason">Exception that is passed to the resouce string resource</param>
        public ManagedLibraryException(Exception reason)
            : base()
        {
            _reason = reason;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources and passes the inner Exception
        /// </summary>
        public override string Message
        {
            get
            {
                // The resource key is the runtime type name, so each derived exception needs a
                // string resource named exactly after its class, and renaming a class changes
                // which text is looked up.
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
                // Only with a reason is the text formatted, filling placeholder {0} with the inner
                // message. Without a reason the raw text is returned, so it may contain braces
                // freely.
                if (_reason != null)
                    return string.Format(message, _reason.Message);
                else
                    return message;
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library could not be loaded over reflection API
    /// </summary>
    public class ManagedLibraryLoadException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        /// <param name="reason">Exception that is passed to the resouce string resource</param>
        public ManagedLibraryLoadException(Exception reason)
            : base(reason)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not contain any projectinfo
    /// </summary>
    public class ManagedLibraryNoProjectInfoException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNoProjectInfoException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not contain a <title> statement
    /// </summary>
    public class ManagedLibraryNoTitleException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNoTitleException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not contain a <version> statement
    /// </summary>
    public class ManagedLibraryNoVersionException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNoVersionException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not contain a <company> statement
    /// </summary>
    public class ManagedLibraryNoCompanyException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNoCompanyException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not have a valid licensing firm code 
    /// </summary>
    public class ManagedLibraryUnknownLicensingFirmCodeException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryUnknownLicensingFirmCodeException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library does not have a valid licensing product code 
    /// </summary>
    public class ManagedLibraryUnknownLicensingProductCodeException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryUnknownLicensingProductCodeException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a managed library license dongle protection fails.
    /// </summary>
    public class LibraryLicenseProtectionDongleException : ManagedLibraryException
    {
        private int _firmCode;
        private int _productCode;

        /// <summary>CTOR</summary>
        public LibraryLicenseProtectionDongleException(int firmCode, int productCode)
            : base(null)
        {
            _firmCode = firmCode;
            _productCode = productCode;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // The resource text takes the firm code as {0} and the product code as {1}.
                return string.Format(Strings.LibraryLicenseProtectionDongleException, _firmCode, _productCode);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed license protection provider interface is not registered
    /// </summary>
    public class LibraryLicenseProtectionProviderException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public LibraryLicenseProtectionProviderException()
            : base(null)
        {
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // Overrides the base lookup, so the text comes from the typed resource property
                // rather than by type name.
                return Strings.LibraryLicenseProtectionProviderException;
            }
        }
    }

    /// <summary>
    /// Throw when a managed library references unmanaged runtime libraries (OPC references)
    /// </summary>
    public class ManagedLibraryReferencesUnmanagedLibraryException : ManagedLibraryException
    {
        /// <summary> CTOR </summary>
        public ManagedLibraryReferencesUnmanagedLibraryException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Thrown when a required managed library is not installed
    /// </summary>
    public partial class ManagedLibraryNotInstalledException : ManagedLibraryException
    {
        /// <summary>
        /// Starts empty rather than null, so the message gets an empty name when the parameterless
        /// constructor is used.
        /// </summary>
        private string _stLibrary = string.Empty;

        /// <summary> CTOR </summary>
        public ManagedLibraryNotInstalledException()
            : base(null)
        {
        }

        /// <summary> CTOR </summary>
        /// <param name="stLibrary"> Library that was not installed </param>
        public ManagedLibraryNotInstalledException(string stLibrary)
            : base(null)
        {
            _stLibrary = stLibrary;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // Formatted even when no library was given; the parameterless constructor leaves
                // the name empty, so {0} then becomes an empty string.
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
                return string.Format(message, _stLibrary);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library does not have a valid license
    /// </summary>
    public class ManagedLibraryNotLicensedException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNotLicensedException(string library, ILibraryLicenseInfo licenseInfo, Exception reason)
            : base(reason)
        {
            Library = library;
            LicenseInfo = licenseInfo;
        }

        /// <summary>Library that is not licensed</summary>
        public string Library { get; private set; }

        /// <summary/>
        public ILibraryLicenseInfo LicenseInfo { get; private set; }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // The text comes from the license info instead of the resources, so a null
                // licenseInfo makes this getter throw a NullReferenceException. The reason given
                // on construction is not shown in the message.
                return LicenseInfo.NoLicenseText;
            }
        }
    }

    /// <summary>
    /// Thrown when a library is to be resolved by placeholder but the library could not be verified
    /// </summary>
    public partial class ManagedLibraryNotVerifiedException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryNotVerifiedException(string library, string publicKeyToken)
            : base(null)
        {
            Library = library;
            PublicKeyToken = publicKeyToken;
        }

        /// <summary>Library that was not verified (e.g. placeholder)</summary>
        public string Library { get; private set; }

        /// <summary>Public Key Token with which the Library would have been verified</summary>
        public string PublicKeyToken { get; private set; }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // The library name fills {0} and the public key token fills {1}.
                return string.Format(Strings.ManagedLibraryNotVerifiedException, Library, PublicKeyToken);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library dependency contains a dependency cycle
    /// </summary>
    public class ManagedLibraryDependencyCycleException : ManagedLibraryException
    {
        /// <summary>CTOR</summary>
        public ManagedLibraryDependencyCycleException()
            : base(null)
        {
        }
    }


    /// <summary>
    /// Thrown when a managed library placeholder could not be resolved
    /// </summary>
    public class PlaceholderLibraryNotResolvedException : ManagedLibraryException
    {
        private string _stPlaceholderName;

        /// <summary>CTOR</summary>
        public PlaceholderLibraryNotResolvedException(string stPlaceholderName)
            : base(null)
        {
            _stPlaceholderName = stPlaceholderName;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
                // The unresolved placeholder name fills {0}.
                return string.Format(message, _stPlaceholderName);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library does not have the right extension
    /// </summary>
    public class ManagedLibraryWrongExtensionException : ManagedLibraryException
    {
        private string _stRequiredExtension;

        /// <summary>CTOR</summary>
        public ManagedLibraryWrongExtensionException(string stRequiredExtension)
            : base(null)
        {
            _stRequiredExtension = stRequiredExtension;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // Uses the fixed key "WrongExtension" rather than the type name, so the resource
                // for this exception is not named after the class.
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongExtension");
                return string.Format(message, _stRequiredExtension);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library does is in the blacklist
    /// </summary>
    public class ManagedLibraryIsInBlacklistException : ManagedLibraryException
    {
        private string _library;

        /// <summary>CTOR</summary>
        public ManagedLibraryIsInBlacklistException(string library)
            : base(null)
        {
            _library = library;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
                // The blacklisted library name fills {0}.
                return string.Format(message, _library);
            }
        }
    }

    /// <summary>
    /// Thrown when a managed library is incompatible with another library
    /// </summary>
    public class ManagedLibraryIncompatibleException : ManagedLibraryException
    {
        private string _library;
        private string _checkedAgainstLibrary;
        private string _error;

        /// <summary>CTOR</summary>
        public ManagedLibraryIncompatibleException(string library, string checkedAgainstLibrary, string error)
            : base(null)
        {
            _library = library;
            _checkedAgainstLibrary = checkedAgainstLibrary;
            _error = error;
        }

        /// <summary>
        /// Will assemble the Message with the string Resources
        /// </summary>
        public override string Message
        {
            get
            {
                // The library fills {0}, the library it was checked against fills {1}, and the
                // error text fills {2}.
                return string.Format(Strings.ManagedLibraryIncompatibleException, _library, _checkedAgainstLibrary, _error);
            }
        }
    }
}

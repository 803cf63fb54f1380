/*
 * Creates a new protector for the requested interface type on every call, choosing the concrete
 * class by the type parameter.
 */
namespace PelreLin.FwPkg.Update
{
    using Contract;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// Implementation of <see cref="IProtectorService"/>.
    /// </summary>
    [Export(typeof(IProtectorService))]
    public class ProtectorService : IProtectorService
    {
        /// <summary>
        /// Gets the passcode protector.
        /// </summary>
        /// <param name="args">Used to construct the PasscodeProtector object.</param>
        /// <returns>passcode protector.</returns>
        public IContentProtector GetProtector<T>(object[] args) where T : IContentProtector
        {
            // A null argument array throws; for passcode protectors, the number of arguments picks
            // the constructor.
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            if (typeof(IPasscodeProtector).IsAssignableFrom(typeof(T)))
            {
                // One argument builds a protector for a new passcode with a random salt, and two
                // rebuild one from stored salt and hash strings. An argument that is not a string
                // is passed on as null, and any other count returns null.
                switch (args.Count())
                {
                    case 1:
                        return new PasscodeProtector(args[0] as string);

                    case 2:
                        return new PasscodeProtector(args[0] as string, args[1] as string);

                    default:
                        return null;
                }
            }
            else if (typeof(ISignatureProtector).IsAssignableFrom(typeof(T)))
            {
                // Signature and file-content protectors ignore the arguments.
                return new SignatureProtector();
            }
            else if (typeof(IFileContentProtector).IsAssignableFrom(typeof(T)))
            {
                return new FileContentProtector();
            }

            // Any other type gives null, which callers treat as a missing protector.
            return null;
        }
    }
}

/*
 * Wraps a passcode protector obtained from the protector service and exposes its Base64 salt and
 * hash, along with the change and remove operations. The constructor taking a passcode protects a
 * new passcode with a fresh random salt, while the salt-and-hash constructor rebuilds the
 * protector from stored values. Every other member forwards to that protector.
 */
namespace PelreLin.FwPkg.Update
{
    using PelreLin.FwPkg.Update.Contract;

    /// <summary>
    /// <see cref="ISecuredPasscode"/> for password encoder.
    /// </summary>
    internal class SecuredPasscode : ISecuredPasscode
    {
        #region Private Fields

        private IProtectorService _protectorService;

        /// <summary>
        /// Holds the only copy of the salt and hash; every member reads or changes state through
        /// this protector.
        /// </summary>
        private IPasscodeProtector _passcodeProtector;
        
        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// to new a <see cref="SecuredPasscode"/> instance with passward.
        /// </summary>
        /// <param name="passcode">The passward.</param>
        /// <param name="protectorService">protector service.</param>
        public SecuredPasscode(string passcode, IProtectorService protectorService)
        {
            _protectorService = protectorService;
            // The passcode is passed as the single argument, so the service builds the protector
            // that generates a new salt.
            _passcodeProtector = _protectorService.GetProtector<IPasscodeProtector>(passcode) as IPasscodeProtector;
        }

        /// <summary>
        /// to new a <see cref="SecuredPasscode"/> instance with hash value and salt.
        /// </summary>
        /// <param name="salt">Salt</param>
        /// <param name="hash">Hash value.</param>
        /// <param name="protectorService">Protector service.</param>
        public SecuredPasscode(string salt, string hash, IProtectorService protectorService)
        {
            _protectorService = protectorService;
            // Two arguments select the protector constructor that decodes the stored Base64 salt
            // and hash.
            _passcodeProtector = _protectorService.GetProtector<IPasscodeProtector>(salt, hash) as IPasscodeProtector;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets Base64 representation string of hash value. Otherwise null.
        /// </summary>
        public string Hash
        {
            get
            {
                // Null after RemovePasscode succeeds, because that clears both values.
                return _passcodeProtector.Hash;
            }
        }

        /// <summary>
        /// Gets Base64 representation string of salt value. Otherwise null.
        /// </summary>
        public string Salt
        {
            get
            {
                return _passcodeProtector.Salt;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Changes passcode.
        /// </summary>
        /// <param name="oldCode">passcode to change.</param>
        /// <param name="newCode">new passcode.</param>
        /// <returns>Whether succeed to change or not.</returns>
        public bool ChangePasscode(string oldCode, string newCode)
        {
            // Succeeds only when oldCode validates; the salt is kept and only the hash changes, so
            // Salt keeps the same value.
            return _passcodeProtector.ChangePasscode(oldCode, newCode);
        }

        /// <summary>
        /// Removes in firmware package.
        /// </summary>
        /// <param name="oldCode">passcode to remove.</param>
        /// <returns>Whether succeed to remove or not.</returns>
        public bool RemovePasscode(string oldCode)
        {
            return _passcodeProtector.RemovePasscode(oldCode);
        }

        #endregion Public Methods
    }
}

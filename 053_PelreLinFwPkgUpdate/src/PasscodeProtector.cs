namespace PelreLin.FwPkg.Update
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using Contract;

    /// <summary>
    /// Implementation of <see cref="IPasscodeProtector"/>.
    /// </summary>
    [Export(typeof(IContentProtector))]
    public class PasscodeProtector : IPasscodeProtector
    {
        private const int HASH_SIZE = 32;
        private byte[] _salt;
        private byte[] _hash;

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of <see cref="PasscodeProtector"/> class without a passcode (MEF creates the export through it).
        /// </summary>
        public PasscodeProtector()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PasscodeProtector"/> class, by generating random salt.
        /// </summary>
        /// <param name="passcode">The passcode.</param>
        public PasscodeProtector(string passcode)
        {
            SetPasscode(passcode);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PasscodeProtector"/> class,
        /// using the specified salt.
        /// </summary>
        /// <param name="salt">The salt value.</param>
        /// <param name="hash">The salted hash value.</param>
        public PasscodeProtector(string salt, string hash)
        {
            try
            {
                _salt = Convert.FromBase64String(salt);
                _hash = Convert.FromBase64String(hash);
            }
            catch(System.ArgumentNullException e)
            {
                log.DebugFormat("Failed to construct PasscodeProtector: {0}", e.Message);
            }
            catch (FormatException e)
            {
                log.DebugFormat("Failed to construct PasscodeProtector: {0}", e.Message);
            }
        }

        /// <summary>
        /// Gets the Base64 representation of hash value.
        /// Returns null if passcode is not protected.
        /// </summary>
        public string Hash
        {
            get
            {
                if (_hash == null) return null;
                return Convert.ToBase64String(_hash);
            }
        }

        /// <summary>
        /// Gets whether the passcode was protected or not.
        /// </summary>
        protected bool IsProtected => _salt != null && _hash != null;

        /// <summary>
        /// Gets the Base64 representation of salt value.
        /// Returns null if passcode is not protected.
        /// </summary>
        public string Salt
        {
            get
            {
                if (_salt == null) return null;
                return Convert.ToBase64String(_salt);
            }
        }

        /// <summary>
        /// Protects a <paramref name="passcode"/> by encrypting it.
        /// </summary>
        /// <param name="passcode">The passward to protect.</param>
        public bool SetPasscode(string passcode)
        {
            if (_salt == null)
            {
                // salt is 32-bytes long.
                var rng = new RNGCryptoServiceProvider();
                _salt = new byte[HASH_SIZE];
                rng.GetBytes(_salt);
            }

            if (string.IsNullOrEmpty(passcode)) return false;

            // Compute a salted hash then
            _hash = GenerateSaltedHash(passcode, _salt);
            return true;
        }

        /// <summary>
        /// Unprotects the protected data.
        /// </summary>
        /// <param name="oldCode">the previous passcode.</param>
        public bool RemovePasscode(string oldCode)
        {
            if (!Validate(oldCode)) return false;

            // Unprotect protected data
            _salt = null;
            _hash = null;
            return true;
        }

        public bool ChangePasscode(string oldCode, string newCode)
        {
            if (!Validate(oldCode)) return false;

            return SetPasscode(newCode);
        }

        /// <summary>
        /// Validates the passcode.
        /// </summary>
        /// <param name="passcode">The passcode to validate.</param>
        /// <returns>Returns true, if validation succeed. Otherwise returns false.</returns>
        public bool Validate(string passcode)
        {
            if (!IsProtected) return false;
            if (passcode == null) return false;

            var result = GenerateSaltedHash(passcode, _salt);
            if (result == null)
            {
                log.Debug("Failed to generate Salted hash");
                return false;
            }
                
            return result.SequenceEqual(_hash);
        }

        /// <summary>
        /// 계산에 따른 해시를 반환합니다.
        /// </summary>
        /// <param name="plainText">텍스트</param>
        /// <param name="salt">솔트</param>
        /// <returns>텍스트 + 솔트 계산에 따른 해시</returns>
        private static byte[] GenerateSaltedHash(string plainText, byte[] salt)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            HashAlgorithm hash = new SHA256Managed();
            var plainTextWithSaltBytes = new byte[plainText.Length + salt.Length];

            Array.Copy(salt, 0, plainTextWithSaltBytes, 0, salt.Length);
            Array.Copy(plainTextBytes, 0, plainTextWithSaltBytes, salt.Length, plainText.Length);

            return hash.ComputeHash(plainTextWithSaltBytes); 
        }
    }
}

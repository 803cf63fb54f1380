// Stand-in of the host (IDE core) type EncryptionUtil: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// Encrypts and decrypts streams with a password. The stand-in's layout is its own: AES-256 in CBC mode with
    /// PKCS7 padding, the key the SHA-256 hash of the password, the 16-byte IV written before the cipher text.
    /// </summary>
    public static class EncryptionUtil
    {
        /// <summary>Cryptographically random bytes.</summary>
        public static byte[] GenerateRandomBytes(int nCount)
        {
            byte[] bytes = new byte[nCount];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }

        /// <summary>Encrypts the rest of <paramref name="input"/> into <paramref name="output"/>.</summary>
        public static void EncryptStream(Stream input, Stream output, byte[] password)
        {
            using (Aes aes = Create(password))
            {
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write);
                input.CopyTo(crypto);
                crypto.FlushFinalBlock();
            }
        }

        /// <summary>Decrypts the rest of <paramref name="input"/> into <paramref name="output"/>; CryptographicException for a wrong password.</summary>
        public static void DecryptStream(Stream input, Stream output, byte[] password)
        {
            using (Aes aes = Create(password))
            {
                byte[] iv = new byte[16];
                if (input.Read(iv, 0, iv.Length) != iv.Length)
                    throw new CryptographicException("The encrypted data is too short.");
                aes.IV = iv;
                var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read);
                crypto.CopyTo(output);
            }
        }

        static Aes Create(byte[] password)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(password);
            return aes;
        }
    }
}

// Stand-in of the host (IDE core) type Encryption: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Encrypts texts with a key text: AES with a key derived from the key text and a random
    /// salt; the result is base64 of salt, IV and cipher text. Decrypting with another key text
    /// fails with a CryptographicException.
    /// </summary>
    public static class Encryption
    {
        const int SALT_LENGTH = 16;
        const int ITERATIONS = 10000;

        public static string EncryptString(string stPlainText, string stKey)
        {
            if (stPlainText == null)
                throw new ArgumentNullException("stPlainText");
            byte[] salt = new byte[SALT_LENGTH];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            using (Aes aes = CreateAes(stKey, salt))
            using (MemoryStream stream = new MemoryStream())
            {
                aes.GenerateIV();
                stream.Write(salt, 0, salt.Length);
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(stPlainText);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string DecryptString(string stCipherText, string stKey)
        {
            if (stCipherText == null)
                throw new ArgumentNullException("stCipherText");
            byte[] data = Convert.FromBase64String(stCipherText);
            if (data.Length < SALT_LENGTH + 16)
                throw new CryptographicException("The encrypted text is too short.");
            byte[] salt = new byte[SALT_LENGTH];
            Array.Copy(data, salt, SALT_LENGTH);
            using (Aes aes = CreateAes(stKey, salt))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, SALT_LENGTH, iv, 0, iv.Length);
                aes.IV = iv;
                int nOffset = SALT_LENGTH + iv.Length;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, nOffset, data.Length - nOffset);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        static Aes CreateAes(string stKey, byte[] salt)
        {
            if (stKey == null)
                throw new ArgumentNullException("stKey");
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(stKey), salt, ITERATIONS))
            {
                aes.Key = derive.GetBytes(32);
            }
            return aes;
        }
    }
}

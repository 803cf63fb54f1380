// Written for this build: the encryptor of the files the controller reads from the card (not shipped). This build's own layout:
// AES-256-CBC, the key is the SHA-256 of the cipher text the caller gives, the random IV precedes the data.
using System.IO;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    [TypeGuid("{6D2B8E41-3F7A-4C95-A0B6-9E1D4C7F2A38}")]
    internal class SimpleEncryptor : ISimpleEncryptor
    {
        public void Encrypt(string cipher, Stream sourceStream, string targetPath)
        {
            sourceStream.Position = 0;
            using (Aes aes = Create(cipher))
            using (var target = File.Create(targetPath))
            {
                aes.GenerateIV();
                target.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    sourceStream.CopyTo(crypto);
            }
        }

        public void Encrypt(string cipher, string sourcePath, string targetPath)
        {
            using (var source = File.OpenRead(sourcePath))
                Encrypt(cipher, source, targetPath);
        }

        public void Decrypt(string cipher, string sourcePath, string targetPath)
        {
            using (Aes aes = Create(cipher))
            using (var source = File.OpenRead(sourcePath))
            {
                var iv = new byte[16];
                if (source.Read(iv, 0, iv.Length) != iv.Length)
                    throw new InvalidDataException("The file holds no encrypted data.");
                aes.IV = iv;
                using (var crypto = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var target = File.Create(targetPath))
                    crypto.CopyTo(target);
            }
        }

        static Aes Create(string cipher)
        {
            Aes aes = Aes.Create();
            using (var sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(cipher ?? string.Empty));
            return aes;
        }
    }
}

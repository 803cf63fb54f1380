/*
 * Encrypts a file or stream into a target path, and decrypts a file, using a cipher string.
 */
using System.IO;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    /// <summary>
    /// Simple Encryptor.
    /// </summary>
    internal interface ISimpleEncryptor
    {
        void Encrypt(string cipher, Stream sourceStream, string targetPath);

        void Encrypt(string cipher, string sourcePath, string targetPath);

        void Decrypt(string cipher, string sourcePath, string targetPath);
    }
}

// Missing code of parts 146/180 (not shipped): strong names of compiled libraries, written for this build from their callers.
// The layout is this build's own: a signed compiled library has an entry "__strongname__.auxiliary" holding the
// RSA public key (its XML form, UTF-8) and, after a zero byte, the RSA/SHA-256 signature of the library's language
// model entry. A key file holds the RSA key's XML form with its private part, UTF-8.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Compression.Zip;
using ZipFile = PELTELOR.ElreVia.Compression.Zip.ZipFile;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Signs a compiled library with a strong name key and reads the public key token and the check back.</summary>
    internal static class StrongName
    {
        internal const string ENTRY_NAME = "__strongname__.auxiliary";
        internal const string SIGNED_ENTRY_NAME = "__languagemodel.auxiliary";

        /// <summary>Adds the strong name entry for the signed content (the language model) to the archive being written.</summary>
        internal static void Sign(ZipOutputStream zipStream, Stream signedContent, RSA key)
        {
            byte[] content = ReadAll(signedContent);
            byte[] signature = key.SignData(content, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            byte[] publicKey = Encoding.UTF8.GetBytes(key.ToXmlString(false));
            zipStream.PutNextEntry(new ZipEntry(ENTRY_NAME));
            zipStream.Write(publicKey, 0, publicKey.Length);
            zipStream.WriteByte(0);
            zipStream.Write(signature, 0, signature.Length);
        }

        internal static void GetInfo(ZipFile zipFile, out string stPublicKeyToken, out bool bVerified)
        {
            using (Stream entry = zipFile.GetInputStream(ENTRY_NAME))
            using (Stream signed = zipFile.GetInputStream(SIGNED_ENTRY_NAME))
                GetInfo(entry, signed, out stPublicKeyToken, out bVerified);
        }

        internal static void GetInfo(ZipArchive zipArchive, out string stPublicKeyToken, out bool bVerified)
        {
            ZipArchiveEntry entry = zipArchive.GetEntry(ENTRY_NAME);
            ZipArchiveEntry signed = zipArchive.GetEntry(SIGNED_ENTRY_NAME);
            using (Stream entryStream = entry?.Open())
            using (Stream signedStream = signed?.Open())
                GetInfo(entryStream, signedStream, out stPublicKeyToken, out bVerified);
        }

        /// <summary>The private key's blob (the key file's content).</summary>
        internal static byte[] ToPrivateKeyBlob(RSA key)
        {
            return Encoding.UTF8.GetBytes(key.ToXmlString(true));
        }

        internal static RSA FromPrivateKeyBlob(byte[] blob)
        {
            RSA key = RSA.Create();
            key.FromXmlString(Encoding.UTF8.GetString(blob));
            return key;
        }

        /// <summary>The public key token: the last 8 bytes of the SHA-1 hash of the public key, in reverse order, as hex digits.</summary>
        internal static string GetPublicKeyToken(RSA key)
        {
            return GetPublicKeyToken(Encoding.UTF8.GetBytes(key.ToXmlString(false)));
        }

        private static string GetPublicKeyToken(byte[] publicKey)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(publicKey);
                return string.Concat(hash.Skip(hash.Length - 8).Reverse().Select(b => b.ToString("x2")));
            }
        }

        /// <summary>No strong name entry: no token, not verified.</summary>
        private static void GetInfo(Stream entry, Stream signed, out string stPublicKeyToken, out bool bVerified)
        {
            stPublicKeyToken = null;
            bVerified = false;
            if (entry == null)
                return;
            byte[] data = ReadAll(entry);
            int nSeparator = Array.IndexOf(data, (byte)0);
            if (nSeparator < 0)
                return;
            byte[] publicKey = data.Take(nSeparator).ToArray();
            byte[] signature = data.Skip(nSeparator + 1).ToArray();
            stPublicKeyToken = GetPublicKeyToken(publicKey);
            if (signed == null)
                return;
            using (RSA key = RSA.Create())
            {
                key.FromXmlString(Encoding.UTF8.GetString(publicKey));
                bVerified = key.VerifyData(ReadAll(signed), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}

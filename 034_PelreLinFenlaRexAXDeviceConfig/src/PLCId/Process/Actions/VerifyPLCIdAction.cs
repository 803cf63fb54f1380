/*
 * Checks the identifier held by the current project against the one on the device, and defines the
 * shared encryption helpers used by the clear, set and verify steps. The key is derived from the
 * access code. The text is AES-encrypted and Base64-encoded before it is sent, and the device's
 * answer decides between Active and Terminated.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class VerifyPLCIdAction : PLCIdActionWithEncryption
    {
        public VerifyPLCIdAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            // Runs only after ExistPLCIdAction has found an id on the device.
            return !string.IsNullOrWhiteSpace(Parameters.AccessCode) && 
                   Parameters.CmdExecutor != null && 
                   Parameters.OnlineDevice.IsConnected && 
                   !Parameters.Errors.Any() &&
                   Parameters.PLCIdExist;
        }

        public override State Execute()
        {
            // 舊專案沒有 PLC Id 無法做 VerifyPLCId 直接跳離 PLC Id Process
            if (string.IsNullOrWhiteSpace(Parameters.CurrentProjectIdCipherText))
            {
                // Recorded as a mismatch, so callers see the same error as when the ids differ.
                Parameters.Errors.Add(FailedType.PLCIdMismatch);
                return State.Terminated;
            }

            var key = ComputeHashFromAccessCode(Parameters.AccessCode);
            // The project's stored text is encrypted again with the access-code key before it is
            // sent, in the same way the other steps encrypt their ids.
            var currrentProjectIdCipherText = EncryptString(Parameters.CurrentProjectIdCipherText, key);
            var cmd = new VerifyPlcIDShellCmd(Parameters.AccessCode, currrentProjectIdCipherText);
            var match = false;
            var result = cmd.Execute(Parameters.CmdExecutor, out match);
            if (!result.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}", Convert.ToInt32(result));
            }
            
            if (result.Equals(ErrorCode.Unknown))
            {
                if (match)
                    return State.Active;

                // The device answered without error, but the ids differ.
                Parameters.Errors.Add(FailedType.PLCIdMismatch);
            }
            return State.Terminated;
        }
    }

    /// <summary>
    /// Shared key derivation and encryption for steps that send ids to the device. The same access
    /// code always yields the same key, and therefore the same ciphertext for the same id.
    /// </summary>
    public abstract class PLCIdActionWithEncryption : PLCIdAction
    {
        protected PLCIdActionWithEncryption()
        {

        }
        protected PLCIdActionWithEncryption(IActionParameters parameters) : base(parameters)
        {

        }
        protected byte[] ComputeHashFromAccessCode(string accessCode)
        {
            // Rfc2898DeriveBytes rejects salts shorter than 8 bytes, so the code is right-padded
            // with spaces. For example, "abc" becomes "abc" plus five spaces, while a 10-character
            // code stays 10 bytes. Under ASCII encoding, non-ASCII characters become '?'.
            var byteSalt = Encoding.ASCII.GetBytes(accessCode.PadRight(8));
            var derivedBytes = new Rfc2898DeriveBytes(accessCode, byteSalt, 100);
            // The 16 bytes form the 128-bit key that EncryptStringToBytesAes sets.
            return derivedBytes.GetBytes(16);
        }

        protected string EncryptString(string id, byte[] key)
        {
            return Convert.ToBase64String(EncryptStringToBytesAes(id, key));
        }

        protected string EncryptString(SecureString id, byte[] key)
        {
            return Convert.ToBase64String(EncryptStringToBytesAes(id, key));
        }

        /// <summary>
        /// Generic so that one path handles both plain strings and SecureString values: a
        /// SecureString is converted to plain text, and anything else goes through ToString.
        /// </summary>
        protected byte[] EncryptStringToBytesAes<T>(T id, byte[] Key)
        {
            byte[] encrypted;
            using (RijndaelManaged aesAlg = new RijndaelManaged())
            {
                // ECB mode uses no IV, so the IV passed to CreateEncryptor has no effect and the
                // output depends only on the key and the text.
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.KeySize = 128;
                aesAlg.Key = Key;
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream((Stream)msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // StreamWriter writes UTF-8 without a byte order mark. With the default
                        // PKCS7 padding, a 5-character ASCII id becomes 16 bytes, which
                        // EncryptString turns into 24 Base64 characters.
                        using (StreamWriter swEncrypt = new StreamWriter((Stream)csEncrypt))
                        {
                            swEncrypt.Write((id is SecureString) ? ConvertSecureStringToString(id as SecureString) : id.ToString());
                        }
                        // Read only after the writer is disposed, because closing it closes the
                        // CryptoStream, which writes the final padded block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            return encrypted;
        }

        protected string ConvertSecureStringToString(SecureString data)
        {
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                // Copies the secret into an unmanaged Unicode buffer in order to build a managed
                // string; the finally block zeroes and frees that buffer even if building the
                // string fails.
                intPtr = Marshal.SecureStringToGlobalAllocUnicode(data);
                return Marshal.PtrToStringUni(intPtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(intPtr);
            }
        }
    }
}

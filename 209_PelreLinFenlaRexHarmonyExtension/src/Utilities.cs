/*
 * Turns a short run of IL instructions into a hex string key. GetSignature concatenates each
 * instruction's opcode name and operand text, and GetHashCode hashes that text with MD5 and
 * hex-encodes the digest. The transpilers compare these keys with stored signature constants to
 * recognise a call site.
 */
using HarmonyLib;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOAutoMappingPatch
{
    /// <summary>
    /// HarmonyExtension Dia PDOAutoMapping hash function
    /// </summary>
    public static class Utilities
    {
        [SuppressMessage("Microsoft.Security", "CA5351:Do Not Use Broken Cryptographic Algorithms", Justification = "Hash calucaltion not related to cryptology usecase.")]
        private static string GetHashCode(string context)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(context);
            MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider();
            byte[] data = csp.ComputeHash(bytes);
            var sb = new StringBuilder(data.Length);
            // The loop stops before the last of the 16 digest bytes, so the key is 15 bytes
            // written as 30 hex digits, the length of the signature constants.
            for (int i = 0; i < (data.Length - 1); i++)
            {
                sb.Append(data[i].ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Computes an md5 hash from code instructions.
        /// </summary>
        /// <param name="codes">The code.</param>
        /// <returns>String containing an md5 hash.</returns>
        public static string GetSignature(params CodeInstruction[] codes)
        {
            // Empty or null input gives an empty key, which matches no signature.
            if (codes == null || codes.Length == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            foreach (var code in codes)
            {
                sb.Append(code.opcode.ToString());
                if (code.operand != null)
                {
                    sb.Append(code.operand.ToString());
                }
            }

            return GetHashCode(sb.ToString());
        }
    }
}

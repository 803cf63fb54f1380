/*
 * Identifies an IL instruction range by its hash and instruction count.
 */
using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public struct InstructionsInfo : IEquatable<InstructionsInfo>
    {
        public uint     Hash   { get; set; }
        public int      Length { get; set; }

        public InstructionsInfo(uint hash, int length)
        {
            Hash   = hash;
            Length = length;
        }

        /// <summary>
        /// Both must match: equal hashes over ranges of different lengths are not equal.
        /// </summary>
        public bool Equals(InstructionsInfo other) => Hash == other.Hash && Length == other.Length;
    }
}

using System;

namespace PELTELOR.ElreVia.TestDriverSystem
{
	static class HashHelper
	{
		/// <summary>
		/// Computes a hash value for the string specified.
		/// </summary>
		/// <param name="s">String the hash value is computed for. </param>
		/// <returns>Hash value.</returns>
		public static uint ComputeStringHash(string s)
		{
			// 32-bit FNV-1a over UTF-16 chars: XOR each char in, then multiply, wrapping modulo
			// 2^32.
			const uint hashFnvPrimeDword = 16777619;
			const uint hashFnvOffsetDword = 2166136261;
			uint result = 0;
			// Null gives 0, while the empty string gives the offset 2166136261.
			if (s != null)
			{
				unchecked
				{
					result = hashFnvOffsetDword;
					for (int i = 0; i < s.Length; i++)
					{
						result = ((uint)(s[i]) ^ result) * hashFnvPrimeDword;
					}
				}
			}
			return result;
		}
	}
}

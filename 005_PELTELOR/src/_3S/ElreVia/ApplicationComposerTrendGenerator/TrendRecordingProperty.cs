/*
 * Pairs a module instance Guid with a trend recording target string, and stores and deep-copies
 * them through the attributed fields. Equals, the == and != operators and GetHashCode all work
 * from those two values. The hash comes from a fixed hash of the Guid text plus the target,
 * lowercased, rather than from the runtime's string hash.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core;
using System.Text;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
	[TypeGuid("{632C3819-B89E-42A3-B853-33711A5F29E8}"), StorageVersion("3.5.11.0")]
	public class TrendRecordingProperty: GenericObject2, IObjectProperty, IEquatable<TrendRecordingProperty>
    {
		public TrendRecordingProperty(Guid gdMi, string stTarget)
		{
			m_miGuid = gdMi;
			m_stTarget = stTarget;
		}

		//needed for archive 
		public TrendRecordingProperty()
		{
			// Non-null start values mean a parameterless-built object can still be compared and
			// hashed.
			m_miGuid = Guid.Empty;
			m_stTarget = string.Empty;
		}

		[DefaultSerialization("MIGuid")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid m_miGuid;

		public Guid ModuleInstanceGuid
		{
			get
			{
				return m_miGuid;
			}
		}

		[DefaultSerialization("TrendRecordTarget")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string m_stTarget;

		public string TrendRecordingTarget
		{
			get
			{
				return m_stTarget;
			}
		}

		public static int GetStringHashCode(string stSource)
		{
			Encoding enc = Encoding.Unicode;
			// Each char takes two UTF-16 bytes. The 8 extra zero bytes let the loop and the tail
			// read whole ints past the last char without leaving the array. A null source throws
			// here.
			byte[] bytes = new byte[stSource.Length * 2 + 8];
			enc.GetBytes(stSource).CopyTo(bytes, 0);
			int hash1 = 5381 * 65537;
			int hash2 = hash1;
			int position = 0;
			int length = stSource.Length;
			// Each pass folds four chars into two running hashes. With 3 chars the pass still
			// runs, reading the third char plus zero padding, and length ends at -1, so the tail
			// is skipped. With 1 or 2 chars left, the tail folds one more int into hash1 only.
			while (length > 2)
			{
				int front = BitConverter.ToInt32(bytes, position);
				int back = BitConverter.ToInt32(bytes, position + 4);
				hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ front;
				hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ back;
				length -= 4;
				position += 8;
			}
			if (length > 0)
			{
				int t = BitConverter.ToInt32(bytes, position);
				hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ t;
			}
			// Empty input skips both loop and tail and returns a value fixed by the seed. In an
			// unchecked context the shifts, sums and product wrap on overflow.
			return hash1 + (hash2 * 1566083941);
		}

		/// <summary>
		/// Lowercasing makes a Guid and target that differ only in letter case hash the same.
		/// </summary>
		public override int GetHashCode()
		{
			// GetStringHashCode instead of GetHashCode since we need every application compiled with
			// the same version of .NET to see the same value.
			return GetStringHashCode((ModuleInstanceGuid.ToString() + TrendRecordingTarget).ToLowerInvariant());
		}

        public override bool Equals(Object obj)
        {
            return this.Equals(obj as TrendRecordingProperty);
        }

        public bool Equals(TrendRecordingProperty prop)
        {
			if ((object)prop == null)
				return false;
            if (Object.ReferenceEquals(this, prop))
                return true;
            // Requiring the exact type means a subclass instance never equals a base instance,
            // which keeps Equals symmetric.
            if (this.GetType() != prop.GetType())
                return false;
            return GH.StrEqCI(TrendRecordingTarget, prop.TrendRecordingTarget) && this.ModuleInstanceGuid == prop.ModuleInstanceGuid;
        }

        public static bool operator == (TrendRecordingProperty lhs, TrendRecordingProperty rhs) 
        {
			// The casts to object avoid recursing into this operator. Two nulls are equal, and a
			// null left side is unequal to anything else; a null right side is handled by Equals.
			if ((object)lhs == null)
			{
				if ((object)rhs == null)
					return true;
				return false;
			}
            return lhs.Equals(rhs);
        }

        public static bool operator != (TrendRecordingProperty lhs, TrendRecordingProperty rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Same literal as the TypeGuid attribute on the class.
        /// </summary>
        public static readonly Guid GUID_TREND_RECORDING_PROPERTY = new Guid("{632C3819-B89E-42A3-B853-33711A5F29E8}");
    }
}

/*
 * Classifies a slave profile into a combined-transaction type number. It packs the low nibbles of
 * the IO code and two ID codes into a 12-bit value and matches that value against the constants
 * below. AssembleProfile normalizes the value first, so every generic device (IO nibble 6, ID
 * nibble 0) falls into one case, and S.7.1 to S.7.4 match whatever their second ID code is.
 * GetIOBits uses the same packed value to derive input and output bit counts.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
	public class CombinedTransaction
	{
		#region switches

		internal static int GetType(SlaveConfig slaveConfig)
		{
			return GetType(slaveConfig.IoCode, slaveConfig.IdCode0, slaveConfig.IdCode2);
		}

		internal static int GetType(byte ioCode, byte id, byte id2)
		{
			ushort profile = AssembleProfile(ioCode, id, id2);
			switch (profile)
			{
				case S71:
				case S72:
				case S73:
				case S74:
					// 4I4O
					return 1;
				case S755:
				case S7A5:
				case SBA5:
					// 31I31O
					return 2;
				case S7A7:
				case S7AA:
					return 3;
				case S7A8:
				case S7A9:
					return 4;
				case S60:
					// 16I16O GenericDevice
					return 5;
				default:
					// maybe never supported combined transactions ...
					return -1;
			}
		}

		#endregion switches

		#region operations

		private static ushort AssembleProfile(byte ioCode, byte id, byte id2)
		{
			// Example: IO code 7, ID 0xA and ID2 5 pack to 0x07A5, which GetType maps to type 2.
			int profile = (ioCode & 0x0f) * 0x100 + (id & 0x0f) * 0x10 + (id2 & 0x0f);

			// convert generic device to GD
			if ((profile & 0x0ff0) == S60)
				return S60;

			// ignore id2 for S.A.x
			if ((ioCode == 7) && (id >= 1) && (id <= 4))
				return (ushort)(profile & 0x0ff0);

			return ((ushort)(profile));
		}

		private void GetIOBits(SlaveConfig slaveConfig, out int inputs, out int outputs)
		{
			ushort profile = AssembleProfile(slaveConfig.IoCode, slaveConfig.IdCode0, slaveConfig.IdCode2);
			if ((profile == S73) || (profile == S74))
			{
				// configurable input/output
				if ((profile == S74) && ((slaveConfig.IdCode2 & 0xf0) == 0))
				{
					// output 255...252 configured
					inputs = 4;
					outputs = 4;
				}
				else
				{
					int inout = 0;
					// Example: IdCode2 0x0A sets bit 1 (four bits) and bit 3 (input), giving 16
					// inputs and 0 outputs.
					if ((slaveConfig.IdCode2 & 2) == 2)	// 4 input/output bits
						inout = 4;
					else if ((slaveConfig.IdCode2 & 1) == 1)	// 2 lower input/output bits
						inout = 2;
					else
						inout = 0;

					// assign inputs and outputs
					if ((slaveConfig.IdCode2 & 8) == 8)	// input
					{
						inputs = inout*4;
						outputs = 0;
					}
					else	// output
					{
						inputs = 0;
						outputs = inout*4;
					}
				}
			}
			else if (profile == S7A7)	// S7.A.7
			{
				inputs = 4;
				outputs = 4;
			}
			else if (profile == S7AA)	// S7.A.A
			{
				inputs = 8;
				outputs = 8;
			}
			else
			{
				inputs = 16;
				outputs = 16;
			}
		}

		#endregion operations

		#region consts

		// 4I4O
		const ushort S71 = 0x0710;
		const ushort S72 = 0x0720;
		const ushort S73 = 0x0730;
		const ushort S74 = 0x0740;
		/// <summary>
		/// The constants use the same 0x0IJK layout that AssembleProfile produces; GetType groups
		/// S755 with S7A5 and SBA5 under type 2.
		/// </summary>
		const ushort S755 = 0x0755;

		// 31I31O
		const ushort S7A5 = 0x07A5;
		const ushort SBA5 = 0x0BA5;

		const ushort S7A7 = 0x07A7;
		const ushort S7AA = 0x07AA;
		const ushort S7A8 = 0x07A8;
		const ushort S7A9 = 0x07A9;

		// 16I16O
		const ushort S60 = 0x0600;

		#endregion consts

		/// <summary>
		/// Flag values for four individual bits, I0 through I3.
		/// </summary>
		[Flags]
		private enum Bits : byte
		{
			I0 = 1,
			I1 = 2,
			I2 = 4,
			I3 = 8,
		}
	}
}

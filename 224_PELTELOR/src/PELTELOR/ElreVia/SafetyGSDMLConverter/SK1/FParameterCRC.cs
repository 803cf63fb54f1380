/*
 * Computes the two PROFIsafe-style 16-bit CRCs for an F-parameter record held in an
 * FParameterRecordDataInternal. CreateFParameterDescCRC hashes the description of each visible
 * parameter: its name, type code, bit offset, default, and either its range or its allowed enum
 * values. CreateCRC1 hashes the default values themselves, packed into bytes the way the record
 * lays them out. Both feed a fresh ProfiSafeCRCCalculator in a fixed order and return its Crc16,
 * so reordering any AddData call changes the result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyUtilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class FParameterCRC
	{
		/// <summary>
		/// Parameters go in the order CheckiPar, SIL, CrcLength, BlockID, ParVersion, SourceAdd,
		/// DestAdd, WdTime, optional iParCRC, then ParCRC. Each overload skips a parameter whose
		/// Visible is false, so hidden parameters add no bytes at all rather than zeros.
		/// </summary>
		internal static UInt16 CreateFParameterDescCRC(FParameterRecordDataInternal fparData)
		{
			ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0x0);

			AddFParamDescData<FCheckiParValue>(calc, fparData.CheckiPar);

			AddFParamDescData<FSILValue>(calc, fparData.Sil);

			AddFParamDescData<FCRCLengthValue>(calc, fparData.CrcLength);

			AddFParamDescData(calc, fparData.BlockID);

			AddFParamDescData(calc, fparData.ParVersion);

			AddFParamDescData(calc, fparData.SourceAdd);

			AddFParamDescData(calc, fparData.DestAdd);

			AddFParamDescData(calc, fparData.WdTime);

			// iParCRC is described only when the record says it is specified. Its own Visible flag
			// is still checked inside the overload.
			if (fparData.iParCRCSpecified == true)
			{
				AddFParamDescData(calc, fparData.iParCRC);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}

			// ParCRC is always the last item hashed. With the flag handling above, this gives the
			// same byte stream for the same visible parameters.
			AddFParamDescData(calc, fparData.ParCRC);
			return calc.Crc16;
		}

		/// <summary>
		/// Adds six items in this order: name, type, bit offset, default, min, max. A separate
		/// overload exists for UInt16 and UInt32 so that each value reaches the calculator's
		/// AddData overload for its own type.
		/// </summary>
		private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<UInt16> rangeParameter)
		{
			if (rangeParameter.Visible == true)
			{
				calc.AddData(rangeParameter.Name);
				calc.AddData(rangeParameter.Type);
				calc.AddData(rangeParameter.BitOffset);
				calc.AddData(rangeParameter.DefaultValue);
				calc.AddData(rangeParameter.Min);
				calc.AddData(rangeParameter.Max);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
		}
		private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<UInt32> rangeParameter)
		{
			if (rangeParameter.Visible == true)
			{
				calc.AddData(rangeParameter.Name);
				calc.AddData(rangeParameter.Type);
				calc.AddData(rangeParameter.BitOffset);
				calc.AddData(rangeParameter.DefaultValue);
				calc.AddData(rangeParameter.Min);
				calc.AddData(rangeParameter.Max);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
		}

		/// <summary>
		/// Enum parameters contribute name, type and bit offset, then the numeric default from
		/// GetValue. After that they add either a constant pair or one symbol/value pair per
		/// allowed value.
		/// </summary>
		private static void AddFParamDescData<T>(ProfiSafeCRCCalculator calc, AbstractEnumParameter<T> enumParameter)
		{
			if (enumParameter.Visible == true)
			{
				calc.AddData(enumParameter.Name);
				calc.AddData(enumParameter.Type);
				calc.AddData(enumParameter.BitOffset);
				UInt16 defValue = enumParameter.GetValue(enumParameter.DefaultValue);
				calc.AddData(defValue);
				// With exactly one allowed value, that value is added twice as min and max, and no
				// symbol is written.
				if (enumParameter.AllowedValues.Count == 1)  // 9.4.12.2 ULP extension: for each constant value: Min-Value, Max-Value and Default = Const-Value
				{
					UInt16 constValue = enumParameter.GetValue(enumParameter.AllowedValues[0]);
					calc.AddData(constValue);
					calc.AddData(constValue);
					return;
				}
				// An empty AllowedValues list stops here through the assertion.
				ExceptionFactory.Assert(enumParameter.AllowedValues.Count > 1);
				// Sorting a copy leaves the parameter's own list in its original order.
				// Comparer<T>.Default orders enum members by underlying value, so the CRC does not
				// depend on the order in which values were allowed.
				List<T> list = new List<T>();
				list.AddRange(enumParameter.AllowedValues);
				list.Sort();
				
				foreach (T enumValue in list)
				{
					string symbol = enumParameter.GetSymbol(enumValue);
					UInt16 value = enumParameter.GetValue(enumValue);
					// GetSymbol returns null for any value without a case in its switch. Such a
					// value is rejected before its symbol is hashed.
					ExceptionFactory.Assert(symbol != null);
					calc.AddData(symbol);
					calc.AddData(value);
				}
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
		}

		/// <remark>
		/// Vorsicht: Anpassung an SK-1 Changes: PROFIsafe_DP_CommonPart_FDL-Contribution.01_en
		/// In the PROFIsafe_DP_CommonPart_FDL-Contribution.01_en Spec wird iParCRC im CRC1
		/// nur eingeschlossen wenn es über das BlockID geparsed wird (siehe V2.4.1 Spec),
		/// aber in der Spec PROFIsafe_DP_CommonPart_FDL-Contribution.01_en wurde es wieder
		/// rausgenommen!!
		/// Wir vertrauen auf dem SK-1 Vergleichstest um auch hier auf der sicheren Seite zu sein
		/// </remark>
		internal static UInt16 CreateCRC1(FParameterRecordDataInternal fparData)
		{
			// CRC1 covers default values, not descriptions. The stream is an optional 4-byte
			// iParCRC, then two packed flag bytes, then SourceAdd, DestAdd and WdTime as UInt16
			// values. ParCRC is not part of this stream. Hidden range parameters are written as 0
			// so the byte positions stay fixed.
			ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0x0, false/*isFdlCrc*/, true/*isCrc1*/);
			// Byte 0..3
            if (FParameterRecordDataInternal.IParCRCInBlockId(fparData))
			{
                // This branch runs only when BlockID bit 0 is set. The record must then also be
                // marked iParCRCSpecified. A hidden iParCRC still takes its four bytes, as value
                // 0.
                IRangeParameter<UInt32> iPar = fparData.iParCRC;
				UInt32 value = 0;
				ExceptionFactory.Assert(fparData.iParCRCSpecified == true);
				if (iPar.Visible == true)
				{
					value = iPar.DefaultValue;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				calc.AddData(value);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}

			// Byte 0 & Byte 1
			Byte byte1 = 0;
			{
				// Byte1 packs CheckiPar at bit 1, SIL at bits 2..3 and CrcLength at bits 4..5. For
				// example, defaults of 1 and 2 for the first two give 0x02 | 0x08 = 0x0A. Nothing
				// here masks a default to its field width, so it must already fit.
				AbstractEnumParameter<FCheckiParValue> enumParameter = fparData.CheckiPar;
				UInt16 defValue;
				if (enumParameter.Visible == true)
				{
					defValue = enumParameter.GetValue(enumParameter.DefaultValue);
					// The first field assigns rather than ORs, which is correct only because byte1
					// starts at 0 and no earlier field has been packed.
					byte1 = (Byte)(defValue << enumParameter.BitOffset);
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			{
				AbstractEnumParameter<FSILValue> enumParameter = fparData.Sil;
				UInt16 defValue;
				if (enumParameter.Visible == true)
				{
					defValue = enumParameter.GetValue(enumParameter.DefaultValue);
					byte1 = (Byte)(byte1 | (defValue << enumParameter.BitOffset));
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			{
				AbstractEnumParameter<FCRCLengthValue> enumParameter = fparData.CrcLength;
				UInt16 defValue;
				if (enumParameter.Visible == true)
				{
					defValue = enumParameter.GetValue(enumParameter.DefaultValue);
					byte1 = (Byte)(byte1 | (defValue << enumParameter.BitOffset));
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			// Byte2 packs BlockID at bits 3..5 and ParVersion at bits 6..7. For example, BlockID 1
			// and ParVersion 1 give 0x08 | 0x40 = 0x48.
			Byte byte2 = 0;
			{
				RangeParameter<UInt16> rangeParameter = fparData.BlockID;
				if (rangeParameter.Visible == true)
				{
					UInt16 defValue = rangeParameter.DefaultValue;
					byte2 = (Byte)(defValue << rangeParameter.BitOffset);
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			{
				RangeParameter<UInt16> rangeParameter = fparData.ParVersion;
				if (rangeParameter.Visible == true)
				{
					UInt16 defValue = rangeParameter.DefaultValue;
					byte2 = (Byte)(byte2 | (defValue << rangeParameter.BitOffset));
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			// Byte1 is written before byte2, matching the record's first two bytes after any
			// iParCRC.
			calc.AddData(byte1);
			calc.AddData(byte2);

			// Byte 2..3
			{
				// SourceAdd, DestAdd and WdTime each fall back to 0 when hidden. This keeps the
				// total length at 2 + 6 bytes, plus 4 when iParCRC is included.
				RangeParameter<UInt16> rangeParameter = fparData.SourceAdd;
				UInt16 defValue = 0;
				if (rangeParameter.Visible == true)
				{
					defValue = rangeParameter.DefaultValue;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				calc.AddData(defValue);
			}

			// Byte 4..5
			{
				RangeParameter<UInt16> rangeParameter = fparData.DestAdd;
				UInt16 defValue = 0;
				if (rangeParameter.Visible == true)
				{
					defValue = rangeParameter.DefaultValue;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				calc.AddData(defValue);
			}

			// Byte 6..7
			{
				RangeParameter<UInt16> rangeParameter = fparData.WdTime;
				UInt16 defValue = 0;
				if (rangeParameter.Visible == true)
				{
					defValue = rangeParameter.DefaultValue;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				calc.AddData(defValue);
			}
			return calc.Crc16;
		}
	}
}

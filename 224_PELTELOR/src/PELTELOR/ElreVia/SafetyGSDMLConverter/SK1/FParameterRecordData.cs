/*
 * Defines the data model for an F-parameter record. FParameterRecordData is a plain holder behind
 * the IFParameterRecordData interface, whose parameters have no names or layout.
 * FParameterRecordDataInternal holds the same parameters with names, type codes and bit fields
 * attached, and copies values in from the interface through InitData. The parameter classes carry
 * Visible, Changeable and default values, plus either a Min/Max range or a list of allowed enum
 * values. Enum subclasses turn each value into a symbol and a UInt16 for CRC building.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyUtilities;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// Every parameter is built with a parameterless or default constructor. Names and type codes
	/// are therefore not set here, and only the values passed on by InitData matter.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class FParameterRecordData : IFParameterRecordData
	{
		public UInt16 ParamDescCRC { get; set; }
		public IEnumParameter<FCheckiParValue> CheckiPar { get; private set; }
		public IEnumParameter<FSILValue> Sil { get; private set; }
		public IEnumParameter<FCRCLengthValue> CrcLength { get; private set; }
		public IRangeParameter<UInt16> BlockID { get; private set; }
		public IRangeParameter<UInt16> SourceAdd { get; private set; }
		public IRangeParameter<UInt16> DestAdd { get; private set; }
		public IRangeParameter<UInt16> WdTime { get; private set; }
		public IRangeParameter<UInt16> ParCRC { get; private set; }
		public IRangeParameter<UInt16> ParVersion { get; private set; }
		public bool iParCRCSpecified { get; set; }
		public IRangeParameter<UInt32> iParCRC { get; private set; }
		internal FParameterRecordData()
		{
			CheckiPar = new FCheckiPar();
			Sil = new FSil();
			CrcLength = new FCRCLength();
			BlockID = new RangeParameter<UInt16>();
			SourceAdd = new RangeParameter<UInt16>();
			DestAdd = new RangeParameter<UInt16>();
			WdTime = new RangeParameter<UInt16>();
			ParCRC = new RangeParameter<UInt16>();
			ParVersion = new RangeParameter<UInt16>();
			iParCRC = new RangeParameter<UInt32>();
		}
	}

	/// <summary>
	/// Parameters here get their name and type code in the constructor. The type code drives
	/// BitLength: 0 means a BitField, 2 means 16 bits and 3 means 32 bits. These properties have
	/// private setters, so only values copied by InitData change after construction.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class FParameterRecordDataInternal
	{
		public UInt16 ParamDescCRC { get; set; }
		public AbstractEnumParameter<FCheckiParValue> CheckiPar { get; private set; }
		public AbstractEnumParameter<FSILValue> Sil { get; private set; }
		public AbstractEnumParameter<FCRCLengthValue> CrcLength { get; private set; }
		public RangeParameter<UInt16> BlockID { get; private set; }
		public RangeParameter<UInt16> SourceAdd { get; private set; }
		public RangeParameter<UInt16> DestAdd { get; private set; }
		public RangeParameter<UInt16> WdTime { get; private set; }
		public RangeParameter<UInt16> ParCRC { get; private set; }
		public RangeParameter<UInt16> ParVersion { get; private set; }
		public bool iParCRCSpecified { get; set; }
		public RangeParameter<UInt32> iParCRC { get; private set; }

		internal FParameterRecordDataInternal()
		{
			CheckiPar = new FCheckiPar();
			Sil = new FSil();
			CrcLength = new FCRCLength();

			// BlockID and ParVersion are created with type 0 before their BitField is set. This
			// order is required because the BitField setter asserts Type == 0.
			BlockID = new RangeParameter<System.UInt16>("F_Block_ID", 0);
			{
				BitField bitField = new BitField(BitField.F_Block_ID_FirstBit, BitField.F_Block_ID_LastBit);
				BlockID.BitField = bitField;
			}
			
			// Byte 2..3
			SourceAdd = new RangeParameter<UInt16>("F_Source_Add", 2);
			// Byte 4..5
			DestAdd = new RangeParameter<UInt16>("F_Dest_Add", 2);
			// Byte 6..7
			WdTime = new RangeParameter<UInt16>("F_WD_Time", 2);
			// Byte 8..9
			ParCRC = new RangeParameter<UInt16>("F_Par_CRC", 2);
			ParVersion = new RangeParameter<UInt16>("F_Par_Version", 0);
			{
				BitField bitField = new BitField(BitField.F_Par_Version_FirstBit, BitField.F_Par_Version_LastBit);
				ParVersion.BitField = bitField;
			}
			// Type 3 makes BitLength report 32 bits, matching the UInt32 default.
			iParCRC = new RangeParameter<UInt32>("F_iPar_CRC", 3);
		}
		/// <summary>
		/// Copies values and flags from the interface object into the existing parameter objects.
		/// Their names, type codes and bit fields are kept. Every member is copied, including
		/// ParamDescCRC and iParCRCSpecified.
		/// </summary>
		internal void InitData(IFParameterRecordData recordData)
		{
			ParamDescCRC = recordData.ParamDescCRC;
			CheckiPar.InitData(recordData.CheckiPar);
			Sil.InitData(recordData.Sil);
			CrcLength.InitData(recordData.CrcLength);
			BlockID.InitData(recordData.BlockID);
			SourceAdd.InitData(recordData.SourceAdd);
			DestAdd.InitData(recordData.DestAdd);
			WdTime.InitData(recordData.WdTime);
			ParCRC.InitData(recordData.ParCRC);
			ParVersion.InitData(recordData.ParVersion);
			iParCRCSpecified = recordData.iParCRCSpecified;
			iParCRC.InitData(recordData.iParCRC);
		}

		/// <summary>
		/// Returns true only when BlockID is visible and its default has bit 0 set. For example,
		/// defaults 1 and 3 qualify, while 2 does not. CreateCRC1 uses this to decide whether
		/// iParCRC leads the stream.
		/// </summary>
		internal static bool IParCRCInBlockId(FParameterRecordDataInternal fparData)
		{
			return (fparData.BlockID.DefaultValue & 0x1) == 0x1 && fparData.BlockID.Visible;
		}
	}

	/// <summary>
	/// Holds an inclusive first/last bit range within one byte. The constants place the flags of
	/// the two packed bytes, and BitOffset and BitLength are derived from them.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class BitField
	{
		public const Byte F_Check_iPar_FirstBit = 1;
		public const Byte F_Check_iPar_LastBit = 1;
		public const Byte F_SIL_FirstBit = 2;
		public const Byte F_SIL_LastBit = 3;
		public const Byte F_CRC_Length_FirstBit = 4;
		public const Byte F_CRC_Length_LastBit = 5;
		public const Byte F_Block_ID_FirstBit = 3;
		public const Byte F_Block_ID_LastBit = 5;
		public const Byte F_Par_Version_FirstBit = 6;
		public const Byte F_Par_Version_LastBit = 7;

		internal Byte FirstBit { get; private set; }
		internal Byte LastBit { get; private set; }

		internal BitField(Byte firstBit, Byte lastBit)
		{
			FirstBit = firstBit;
			LastBit = lastBit;
		}
	}

	/// <summary>
	/// Shared base for all F-parameters. Name and type code are fixed at construction, and the
	/// parameterless form leaves them null and 0. The BitField property sets the shift used when
	/// packing a value into a byte.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractFParameter<T> : IFParameter<T>
	{
		public T DefaultValue { get; set; }

		public bool Changeable { get; set; }

		public bool Visible { get; set; }

		private string m_name;

		public string Name
		{
			get { return m_name; }
		}
		private Byte m_type;

		internal Byte Type
		{
			get { return m_type; }
		}
		internal AbstractFParameter()
		{
		}
		internal AbstractFParameter(string name, Byte type)
		{
			m_name = name;
			m_type = type;
		}

		private BitField m_bitField;
		internal BitField BitField
		{
			get
			{
				return m_bitField;
			}
			// Only type-0 parameters may carry a bit field. Assigning one to a 16- or 32-bit
			// parameter fails the assertion.
			set 
			{
				ExceptionFactory.Assert(Type == 0);
				m_bitField = value;
			}
		}
		/// <summary>
		/// A parameter without a bit field has offset 0. This holds for every type-2 and type-3
		/// parameter.
		/// </summary>
		internal Byte BitOffset
		{
			get
			{
				if (BitField == null)
				{
					return 0;
				}
				return BitField.FirstBit;
			}
		}
		/// <summary>
		/// With a bit field, the length is LastBit - FirstBit + 1, so SIL at 2..3 is 2 bits.
		/// Without one, only type 2 or 3 is accepted. A type-0 parameter without a bit field fails
		/// the assertion.
		/// </summary>
		internal UInt32 BitLength
		{
			get
			{				
				if (BitField != null)
				{
					return (UInt32)BitField.LastBit - (UInt32)BitField.FirstBit + 1;
				}
				if (Type == 2)
				{
					return 16;
				}
				else
				{
					ExceptionFactory.Assert(Type == 3);
					return 32;
				}
			}
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class RangeParameter<T> : AbstractFParameter<T>, IRangeParameter<T>
	{
		public T Max { get; set; }

		public T Min { get; set; }

		internal RangeParameter()
		{
		}
		internal RangeParameter(string name, Byte type)
			: base (name, type)
		{
		}
		/// <summary>
		/// Copies values only. Name, type and BitField stay as this object's constructor set them.
		/// </summary>
		internal void InitData(IRangeParameter<T> other)
		{
			Visible = other.Visible;
			Changeable = other.Changeable;
			DefaultValue = other.DefaultValue;
			Min = other.Min;
			Max = other.Max;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractEnumParameter<T> : AbstractFParameter<T>, IEnumParameter<T>
	{
		internal abstract String GetSymbol(T enumValue);
		internal abstract UInt16 GetValue(T enumValue);

		public IList<T> AllowedValues { get; private set; }

		internal AbstractEnumParameter(string name, Byte type) : base (name, type)
		{
			AllowedValues = new List<T>();
		}
		/// <summary>
		/// AllowedValues is replaced by a new list. Later changes to the source list do not reach
		/// this parameter. A null source list fails the assertion.
		/// </summary>
		internal void InitData(IEnumParameter<T> other)
		{
			Visible = other.Visible;
			Changeable = other.Changeable;
			DefaultValue = other.DefaultValue;
			ExceptionFactory.Assert(other.AllowedValues != null);
			AllowedValues = new List<T>(other.AllowedValues);
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FCheckiPar : AbstractEnumParameter<FCheckiParValue>
	{
		internal FCheckiPar()
            : base("F_Check_iPar", 0)
		{
			BitField = new BitField(BitField.F_Check_iPar_FirstBit, BitField.F_Check_iPar_LastBit);
		}

		/// <summary>
		/// Unlisted values return null, which the description CRC rejects before hashing.
		/// </summary>
		internal override string GetSymbol(FCheckiParValue enumValue)
		{
			switch (enumValue)
			{
				case FCheckiParValue.Check:
					return "Check";
				case FCheckiParValue.NoCheck:
					return "NoCheck";
				default:
					return null;
			}
		}

		/// <summary>
		/// The UInt16 is the enum member's underlying value. That value is what gets shifted into
		/// the packed byte and hashed.
		/// </summary>
		internal override UInt16 GetValue(FCheckiParValue enumValue)
		{
			return (UInt16)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FSil : AbstractEnumParameter<FSILValue>
	{
		internal FSil()
			: base("F_SIL", 0)
		{
			BitField = new BitField(BitField.F_SIL_FirstBit, BitField.F_SIL_LastBit);
		}

		internal override string GetSymbol(FSILValue enumValue)
		{
			switch (enumValue)
			{
				case FSILValue.SIL1:
					return "SIL1";
				case FSILValue.SIL2:
					return "SIL2";
				case FSILValue.SIL3:
					return "SIL3";
				case FSILValue.NoSIL:
					return "NoSIL";
				default:
					return null;
			}
		}

		internal override UInt16 GetValue(FSILValue enumValue)
		{
			return (UInt16)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FCRCLength : AbstractEnumParameter<FCRCLengthValue>
	{
		internal FCRCLength()
			: base("F_CRC_Length", 0)
		{
			BitField = new BitField(BitField.F_CRC_Length_FirstBit, BitField.F_CRC_Length_LastBit);
		}

		internal override string GetSymbol(FCRCLengthValue enumValue)
		{
			switch (enumValue)
			{
				case FCRCLengthValue.ThreeByteCrc:
					return "3-Byte-CRC";
				case FCRCLengthValue.FourByteCrc:
					return "4-Byte-CRC";
				default:
					return null;
			}
		}

		internal override UInt16 GetValue(FCRCLengthValue enumValue)
		{
			return (UInt16)enumValue;
		}
	}
}

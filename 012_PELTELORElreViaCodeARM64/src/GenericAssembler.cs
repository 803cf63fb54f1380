/*
 * Enumerations shared by the ARM64 code: condition codes, load/store addressing classes, move
 * variants and string entry kinds.
 */
namespace PELTELOR.ElreVia.CodeARM64 {

	public enum Condition {
		EQ,
		NE,
		CS,
		CC,
		MI,
		PL,
		VS,
		VC,
		HI,
		LS,
		GE,
		LT,
		GT,
		LE,
		/// <summary>
		/// Value 14, the same position as "al" in the disassembler's CONDITIONS table.
		/// </summary>
		None /* unconditional encoding */
	}

	public enum LoadStoreClass {
		PostIndexed = 0,
		PreIndexed = 1,
		UnsignedOffset = 2,
		Offset = 3
	}

	public enum MOV {
		Zero,
		Negate,
		Keep
	}

	internal enum StringEntryType: byte {
		Unknown,
		Comment,
		Error
	}
}

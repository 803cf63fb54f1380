/*
 * Holds IEC data type names as upper-case strings, a pattern for sized STRING types and one
 * namespace-qualified IEC 61850 type name.
 */
namespace CodeBase.Helper
{
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Being public constants, the values are copied into each assembly that compiles against them,
	/// so a change needs those assemblies rebuilt.
	/// </summary>
	public static class IecTypes
	{
		public const string Sint = "SINT";

		public const string Int = "INT";

		public const string Dint = "DINT";

		public const string Lint = "LINT";

		public const string Usint = "USINT";

		public const string Uint = "UINT";

		public const string Udint = "UDINT";

		public const string Ulint = "ULINT";

		public const string Real = "REAL";

		public const string Lreal = "LREAL";

		public const string Byte = "BYTE";

		public const string Word = "WORD";

		public const string Dword = "DWORD";

		public const string Lword = "LWORD";

		public const string String = "STRING";
		
		/// <summary>
		/// Matches STRING followed by one or more digits in parentheses, for example STRING(80).
		/// The pattern has no anchors, so it also matches inside a longer text.
		/// </summary>
		public const string StringRegex = "STRING\\(\\d{1,}\\)";

		public const string Bool = "BOOL";

		public const string Time = "TIME";

		public const string TimeOfDay = "TIME_OF_DAY";

		public const string Date = "DATE";

		public const string DateAndTime = "DATE_AND_TIME";

		public const string Bit = "BIT";

        public const string Ltime = "LTIME";

        public const string Wstring = "WSTRING";

        public const string Uxint = "__UXINT";

        public const string Xword = "__XWORD";

		public const string Pointer = "POINTER";

		/// <summary>
		/// Unlike the other names, this one carries a namespace prefix before the dot.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Identifier name is correct")]
		[SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "TODO: Fix and remove this when possible.")]
		public const string TyIec61850_at_Int32 = "IEC61850ServerXtorm.TYIEC61850_AT_INT32";
	}
}

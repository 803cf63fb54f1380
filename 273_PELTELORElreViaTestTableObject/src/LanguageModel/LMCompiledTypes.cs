using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	/// <summary>
	/// Helper-Methods for compiled types.
	/// </summary>
	internal static class LMCompiledTypes
	{
		/// <summary>
		/// Returns the variable prefix for an iec-type.
		/// </summary>
		/// <param name="type">The type.</param>
		public static string GetPrefix(IType type)
		{
			// Subrange, reference and pointer types take the prefix of their base type's class.
			IType baseType;
			switch (type.Class)
			{
				case TypeClass.CT_SUBRANGE:
					baseType = (type as ISubrangeType2).BaseType;
					if (baseType != null)
						return GetPrefix(baseType.Class);
					// A subrange without base type yields the marker "ERROR".
					return "ERROR";
				case TypeClass.CT_REFERENCETO:
					baseType = (type as IReferenceType).Base;
					// Base is dereferenced without a null check, so a reference or pointer without
					// base throws.
					return GetPrefix(baseType.Class);
				case TypeClass.CT_POINTERTO:
					baseType = (type as IPointerType).Base;
					return GetPrefix(baseType.Class);
				default:
					return GetPrefix(type.Class);
			}
		}


		/// <summary>
		/// Returns the variable prefix for an iec-type.
		/// </summary>
		/// <param name="typeClass">The type class of the type.</param>
		private static string GetPrefix(TypeClass typeClass)
		{
			// Unlisted type classes get an empty prefix rather than an error marker.
			switch (typeClass)
			{
				case TypeClass.CT_BOOL:
					return "x";
				case TypeClass.CT_BIT:
					return "b";
				case TypeClass.CT_BYTE:
					return "by";
				case TypeClass.CT_WORD:
					return "w";
				case TypeClass.CT_DWORD:
					return "dwx";
				case TypeClass.CT_LWORD:
					return "lw";
				case TypeClass.CT_SINT:
					return  "si";
				case TypeClass.CT_INT:
					return  "i";
				case TypeClass.CT_DINT:
					return  "di";
				case TypeClass.CT_LINT:
					return  "li";
				case TypeClass.CT_USINT:
					return  "usi";
				case TypeClass.CT_UDINT:
					return  "udi";
				case TypeClass.CT_ULINT:
					return  "uli";
				case TypeClass.CT_REAL:
					return  "r";
				case TypeClass.CT_LREAL:
					return  "lr";
				case TypeClass.CT_STRING:
					return  "s";
				case TypeClass.CT_WSTRING:
					return  "ws";
				case TypeClass.CT_TIME:
					return "t";
				case TypeClass.CT_DATE:
					return "d";
				case TypeClass.CT_DATE_AND_TIME:
					return "dt";
				case TypeClass.CT_TOD:
					return "tof";
				case TypeClass.CT_POINTERTO:
					return  "p";
				case TypeClass.CT_REFERENCETO:
					return  "r";
				case TypeClass.CT_STATE:
					return  "e";
				case TypeClass.CT_ACTION:
					return  "a";
				case TypeClass.CT_LTIME:
						return  "lt";
				case TypeClass.CT_LDT:
						return "dt";
				case TypeClass.CT_XINT:
						return "uxi";
				case TypeClass.CT_XWORD:
					return "xw";
				case TypeClass.CT_XSINT:
					return "xi";
				case TypeClass.CT_WCHAR:
					return "xs";
				default:
					return "";
			}
		}

		/// <summary>
		/// Returns the default value for an iec-type.
		/// </summary>
		/// <param name="type">The type.</param>
		public static string GetDefaultValue(IType type)
		{
			IType baseType;
			// Subrange, reference and pointer types take the default value of their base type's
			// class.
			switch (type.Class)
			{
				case TypeClass.CT_SUBRANGE:
					baseType = (type as ISubrangeType2).BaseType;
					if (baseType != null)
						return GetDefaultValue(baseType.Class);
					return "ERROR";
				case TypeClass.CT_REFERENCETO:
					baseType = (type as IReferenceType).Base;
					return GetDefaultValue(baseType.Class);
				case TypeClass.CT_POINTERTO:
					baseType = (type as IPointerType).Base;
					return GetDefaultValue(baseType.Class);
				default:
					return GetDefaultValue(type.Class);
			}
		}

		private static string GetDefaultValue(TypeClass typeClass)
		{
			// Unlisted type classes return "ERROR", which then appears verbatim in the generated
			// code.
			switch (typeClass)
			{
				case TypeClass.CT_BOOL:
				case TypeClass.CT_BIT:
					return "FALSE";
				case TypeClass.CT_BYTE:
				case TypeClass.CT_WORD:
				case TypeClass.CT_DWORD:
				case TypeClass.CT_LWORD:
				case TypeClass.CT_SINT:
				case TypeClass.CT_INT:
				case TypeClass.CT_DINT:
				case TypeClass.CT_LINT:
				case TypeClass.CT_USINT:
				case TypeClass.CT_UINT:
				case TypeClass.CT_UDINT:
				case TypeClass.CT_ULINT:
					return "0";
				case TypeClass.CT_REAL:
				case TypeClass.CT_LREAL:
					return "0.0";
				case TypeClass.CT_STRING:
					// STRING literals use single quotes and WSTRING literals use double quotes.
					return "''";
				case TypeClass.CT_WSTRING:
					return "\"\"";
				case TypeClass.CT_TIME:
					return "t#0ms";
				case TypeClass.CT_DATE:
					return "d#0";
				case TypeClass.CT_DATE_AND_TIME:
					return "dt#0";
				case TypeClass.CT_TOD:
					return "tof#00:00:00";
				case TypeClass.CT_STATE:
					return "e";
				case TypeClass.CT_ACTION:
					return "a";
				case TypeClass.CT_LDT:
					return "p";
				case TypeClass.CT_LTIME:
					return "lt#0ms";
				case TypeClass.CT_XINT:
				case TypeClass.CT_XWORD:
				case TypeClass.CT_XSINT:
					return "0";
				case TypeClass.CT_WCHAR:
					return "\"\"";
				default:
					return "ERROR";
			}
		}

		/// <summary>
		/// Returns a compiled type based on the source-string.
		/// </summary>
		public static ICompiledType GetCompiledType(ILanguageModelBuilder3 builder, String stType)
		{
			ICompiledType type;
			// Parsed types are looked up in the dictionary first; the shown code parses on every
			// miss and never stores the result.
			if (!s_string2Type.TryGetValue(stType, out type))
			{
				ICompiledType ct = builder.ParseType(stType);
				type = ct;
			}
			return type;
		}

		private static readonly Dictionary<String, ICompiledType> s_string2Type =
			new Dictionary<string, ICompiledType>();

	}
}

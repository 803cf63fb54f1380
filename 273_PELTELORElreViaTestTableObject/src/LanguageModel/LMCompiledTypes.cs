/*
 * Maps an IEC type to a short variable-name prefix and to a default-value literal, and turns a
 * type name into a compiled type. The public overloads first unwrap one level of subrange,
 * reference or pointer to its base type. The private TypeClass overloads then pick the text with a
 * switch. A class the switches do not list gets an empty prefix but the default "ERROR".
 * GetCompiledType looks in a static name-to-type dictionary before asking the builder to parse the
 * name.
 */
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
			IType baseType;
			// Only one level is unwrapped: for POINTER TO INT the base class is INT, giving "i",
			// but for POINTER TO POINTER TO INT the base class is POINTER, giving "p". Subrange,
			// reference and pointer types must implement the matching interface and have a base,
			// because a failed cast or a missing base throws on member access.
			switch (type.Class)
			{
				case TypeClass.SUBRANGE:
					baseType = (type as ISubrangeType2).BaseType;
					if (baseType != null)
						return GetPrefix(baseType.Class);
					return "ERROR";
				case TypeClass.Reference:
					baseType = (type as IReferenceType).Base;
					return GetPrefix(baseType.Class);
				case TypeClass.POINTER:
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
			// Any class not listed below falls through to an empty string.
			switch (typeClass)
			{
				case TypeClass.BOOL:
					return "x";
				case TypeClass.BIT:
					return "b";
				case TypeClass.BYTE:
					return "by";
				case TypeClass.WORD:
					return "w";
				case TypeClass.DWORD:
					return "dwx";
				case TypeClass.LWORD:
					return "lw";
				case TypeClass.SINT:
					return  "si";
				case TypeClass.INT:
					return  "i";
				case TypeClass.DINT:
					return  "di";
				case TypeClass.LINT:
					return  "li";
				case TypeClass.USINT:
					return  "usi";
				case TypeClass.UDINT:
					return  "udi";
				case TypeClass.ULINT:
					return  "uli";
				case TypeClass.REAL:
					return  "r";
				case TypeClass.LREAL:
					return  "lr";
				case TypeClass.STRING:
					return  "s";
				case TypeClass.WSTRING:
					return  "ws";
				case TypeClass.TIME:
					return "t";
				case TypeClass.DATE:
					return "d";
				case TypeClass.DATE_AND_TIME:
					return "dt";
				case TypeClass.TOD:
					return "tof";
				case TypeClass.POINTER:
					return  "p";
				case TypeClass.Reference:
					return  "r";
				case TypeClass.State:
					return  "e";
				case TypeClass.Action:
					return  "a";
				case TypeClass.LTIME:
						return  "lt";
				case TypeClass.LDateAndTime:
						return "dt";
				case TypeClass.XInt:
						return "uxi";
				case TypeClass.XWord:
					return "xw";
				case TypeClass.XSInt:
					return "xi";
				case TypeClass.Char16:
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
			// This unwraps one level just as GetPrefix does, so a reference to REAL yields "0.0"
			// and a subrange over INT yields "0".
			switch (type.Class)
			{
				case TypeClass.SUBRANGE:
					baseType = (type as ISubrangeType2).BaseType;
					if (baseType != null)
						return GetDefaultValue(baseType.Class);
					return "ERROR";
				case TypeClass.Reference:
					baseType = (type as IReferenceType).Base;
					return GetDefaultValue(baseType.Class);
				case TypeClass.POINTER:
					baseType = (type as IPointerType).Base;
					return GetDefaultValue(baseType.Class);
				default:
					return GetDefaultValue(type.Class);
			}
		}

		private static string GetDefaultValue(TypeClass typeClass)
		{
			// The results are IEC literals: STRING defaults to a pair of single quotes and WSTRING
			// to a pair of double quotes, and time and date types use their typed prefixes. Any
			// class not listed gets "ERROR".
			switch (typeClass)
			{
				case TypeClass.BOOL:
				case TypeClass.BIT:
					return "FALSE";
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.LWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.LINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.ULINT:
					return "0";
				case TypeClass.REAL:
				case TypeClass.LREAL:
					return "0.0";
				case TypeClass.STRING:
					return "''";
				case TypeClass.WSTRING:
					return "\"\"";
				case TypeClass.TIME:
					return "t#0ms";
				case TypeClass.DATE:
					return "d#0";
				case TypeClass.DATE_AND_TIME:
					return "dt#0";
				case TypeClass.TOD:
					return "tof#00:00:00";
				case TypeClass.State:
					return "e";
				case TypeClass.Action:
					return "a";
				case TypeClass.LDateAndTime:
					return "p";
				case TypeClass.LTIME:
					return "lt#0ms";
				case TypeClass.XInt:
				case TypeClass.XWord:
				case TypeClass.XSInt:
					return "0";
				case TypeClass.Char16:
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
			// A name found in s_string2Type is returned without parsing. Otherwise the builder
			// parses stType and that result is returned.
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

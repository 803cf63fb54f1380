using System;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal static class LMCommon
	{
		private static IConverterFromIEC s_converter = null;
		private static Guid s_plugInGuid = Guid.Empty;

		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		/// <param name="DefaultValue">Der Wert für nicht gesetzte Elemente.</param>
		public static string[] CreateInitArrayString(string stFormat, IList<String> values, string defaultValue, IList<Int64> positions, LMPositionColumns column)
		{
			String[] astDecl = new String[values.Count];

			for (int i = 0; i < values.Count; i++)
			{
				if (String.IsNullOrWhiteSpace(values[i]))
				{
					if (positions[i] == 0)
						astDecl[i] = String.Format(stFormat, "", defaultValue);
					else
						astDecl[i] = String.Format(stFormat, PosPragma(positions[i], column), defaultValue);
				}
				else
					astDecl[i] = String.Format(stFormat, PosPragma(positions[i], column), values[i]);
			}
			return astDecl;
		}

		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		/// <param name="DefaultValue">Der Wert für nicht gesetzte Elemente.</param>
		public static string[] CreateInitArrayString(string stFormat, IList<StringWithPos> values, string defaultValue, LMPositionColumns column)
		{
			String[] astDecl = new String[values.Count];

			for (int i = 0; i < values.Count; i++)
			{
				if (values[i] == null)
					astDecl[i] = String.Format(stFormat, "", defaultValue);
				else if (String.IsNullOrWhiteSpace(values[i].Value))
					astDecl[i] = String.Format(stFormat, PosPragma(values[i].Position, column), defaultValue);
				else
					astDecl[i] = String.Format(stFormat, PosPragma(values[i].Position, column), values[i].Value);
			}
			return astDecl;
		}
			
		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		/// <param name="DefaultValue">Der Wert für nicht gesetzte Elemente.</param>
		public static string[] CreateInitArrayNullable<T>(string stFormat, IList<T?> values, T defaultValue, IList<Int64> positions, LMPositionColumns column) where T : struct
		{
			String[] astDecl = new String[values.Count];

			for (int i = 0; i < values.Count; i++)
			{
				if (values[i].HasValue)
					astDecl[i] = String.Format(stFormat, PosPragma(positions[i], column), values[i].Value);
				else if (positions[i] == 0)
					astDecl[i] = String.Format(stFormat, "", defaultValue);
				else
					astDecl[i] = String.Format(stFormat, PosPragma(positions[i], column), defaultValue);
			}
			return astDecl;
		}

		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		public static string[] CreateInitArray<T>(string stFormat, IList<T> values, IList<Int64> positions, LMPositionColumns column)
		{
			String[] astDecl = new String[values.Count];

			for (int i = 0; i < values.Count; i++)
				astDecl[i] = String.Format(stFormat, PosPragma(positions[i], column), values[i]);
			return astDecl;
		}
			
		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		public static string[] CreateInitArrayWithoutPosition<T>(string stFormat, IList<T> values)
		{
			String[] astDecl = new String[values.Count];

			for (int i = 0; i < values.Count; i++)
				astDecl[i] = String.Format(stFormat, values[i]);
			return astDecl;
		}

		/// <summary>
		/// Erzeugt ein String-Array für die Declaration-Section einer LanguageModel-Klasse.
		/// </summary>
		/// <param name="stFormat">Der String-Format für einen String, kann 2 Parameter enthalten.</param>
		/// <param name="Values">Die Werte des Arrays.</param>
		public static string[] CreateInitArrayForCheckExpression(string stFormat, long nColumnIndex, int[] values, long[] positions)
		{
			String[] astDecl = new String[values.Length];

			for (int i = 0; i < values.Length; i++)
				if (values[i] > 0)
					astDecl[i] = String.Format(stFormat, String.Format("{{p {0}}}", APEnvironment.LMPosition.GetInitCheckExprPos(positions[i], nColumnIndex)), values[i]);
				else
					astDecl[i] = String.Format(stFormat, "", 0);
			return astDecl;
		}

		/// <summary>
		/// True if any entry or its value is null; an empty array yields false.
		/// </summary>
		public static bool AnyNull(StringWithPos[] values)
		{
			foreach (StringWithPos swp in values)
				if (swp == null || swp.Value == null)
					return true;
			return false;
		}
		/// <summary>
		/// True if no entry carries a value; an empty array yields true.
		/// </summary>
		public static bool AllNull(StringWithPos[] values)
		{
			foreach (StringWithPos swp in values)
				if (swp != null && swp.Value != null)
					return false;
			return true;
		}

		/// <summary>
		/// Konvertiert einen String mit dem Format '#d2h4m23s34ms##64us222ns' in eine Dauer in Millisekunden.
		/// </summary>
		/// <param name="stTimeout">Der zu parsende String.</param>
		/// <returns>Die Zeit in Millisekunden, 0 wenn IN-Parameter leer ist oder nicht geparst werden kann.</returns>
		public static int ConvertTimeout(string stTimeout)
		{
			// Blank input returns 0 before the converter is fetched.
			if (String.IsNullOrWhiteSpace(stTimeout))
				return 0;

			// The converter is fetched once and cached for later calls.
			if (s_converter == null)
				s_converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			// Convert.ToInt32 throws OverflowException if the duration exceeds Int32.MaxValue
			// milliseconds, roughly 24.8 days.
			return Convert.ToInt32(s_converter.GetDuration(stTimeout));
		}

		/// <summary>
		/// Entfernt Sonderzeichen aus einem Name.
		/// </summary>
		public static string GetNormalizedName(string stName)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < stName.Length; i++)
			{
				if (Char.IsLetterOrDigit(stName[i]))
					sb.Append(stName[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Erzeugt einen ElreVia-Pragma-String für die angegebene Position.
		/// </summary>
		/// <param name="nPosition">Die Position.</param>
		public static string PosPragma(Int64 nPosition, LMPositionColumns column)
		{
			// The doubled braces produce literal braces, e.g. "{p 4294967296}"; the number comes
			// from GetInitPos.
			return String.Format("{{p {0}}}", APEnvironment.LMPosition.GetInitPos(nPosition, column));
		}
		/// <summary>
		/// Liefert den Wert oder den Fehler-String.
		/// </summary>
		public static string OrError(this String stValue)
		{
			if (String.IsNullOrWhiteSpace(stValue))
				return "__ERROR__";
			return stValue;
		}


		/// <summary>
		/// Erzeugt einen Error-Pragma mit der Position.
		/// </summary>
		public static IStatement CreateErrorPragma(ILanguageModelBuilder3 builder, Int64 nPos, string stFormat, params object[] args)
		{
			string stMessage = String.Format(stFormat, args).Replace('\'', '"');
			return builder.CreatePragmaStatement2(nPos > 0 ? builder.CreateExprementPosition(nPos) : null,
				String.Format("error '{0}'", stMessage));
		}

		/// <summary>
		/// Erzeugt einen Error-Pragma mit der Position.
		/// </summary>
		public static IStatement CreateErrorPragma(ILanguageModelBuilder3 builder, Int64 nPos, string stMessage)
		{
			stMessage = stMessage.Replace('\'', '"');
			return builder.CreatePragmaStatement2(nPos > 0 ? builder.CreateExprementPosition(nPos) : null,
				String.Format("error '{0}'", stMessage));
		}


		public static Guid PlugInGuid
		{
			get
			{
				// Guid.Empty marks the lookup as not yet done; the attribute scan repeats on every
				// call if no PlugInGuidAttribute is found.
				if (s_plugInGuid == Guid.Empty)
				{
					foreach (Object attribute in Assembly.GetExecutingAssembly().GetCustomAttributes(false))
					{
						if (attribute is PlugInGuidAttribute)
							s_plugInGuid = (attribute as PlugInGuidAttribute).Guid;
					}
				}
				return s_plugInGuid;
			}
		}
	}

}

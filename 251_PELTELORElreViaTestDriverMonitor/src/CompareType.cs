/*
 * A fixed set of comparison operators, each with a numeric index and a display symbol. Any of them
 * can be looked up from an int, a field name, a symbol or an index string. The lookup tables are
 * built lazily by reflection on the first use of ParseFrom or All. The instances convert
 * implicitly to their symbol or their index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	internal sealed class CompareType
	{
		#region compare types

		internal static CompareType Equal = new CompareType(0, "=");
		internal static CompareType Lower = new CompareType(1, "<");
		internal static CompareType Greater = new CompareType(2, ">");
		internal static CompareType Unequal = new CompareType(3, "<>");
		internal static CompareType LowerEqual = new CompareType(4, "<=");
		internal static CompareType HigherEqual = new CompareType(5, ">=");
		internal static CompareType Range = new CompareType(6, "Range");

		#endregion

		CompareType(int iIndex, string stName)
		{
			this.Index = iIndex;
			this.Symbol = stName;
		}

		public override string ToString()
		{
			return this.Symbol;
		}

		/// <summary>
		/// An int is used as a position in the index-sorted list, which works because the indices
		/// run from 0 to 6 without gaps; 7 throws. A null or empty string, or any value that is
		/// neither int nor string, yields Equal. An unknown string throws KeyNotFoundException.
		/// Example: "LowerEqual", "&lt;=" and "4" all give LowerEqual.
		/// </summary>
		internal static CompareType ParseFrom(object value)
		{
			ReflectMembers();

			if (value is int)
			{
				return s_allTypes[(int)value];
			}
			else
			{
				string stName = value as string;
				if (String.IsNullOrEmpty(stName))
				{
					return Equal;
				}
				else
				{
					return s_typeDict[stName];
				}
			}
		}

		public static ReadOnlyCollection<CompareType> All
		{
			get
			{
				ReflectMembers();
				return s_allTypes;
			}
		}

		static void ReflectMembers()
		{
			// s_allTypes is assigned last, so it serves as the built flag; s_typeDict is filled
			// before it.
			if (s_allTypes != null) return;

			List<CompareType> all = new List<CompareType>();
			s_typeDict = new Dictionary<string, CompareType>();

			Type type = typeof(CompareType);
			// Internal static fields count as NonPublic to reflection, so all seven operator
			// fields are found here. A new operator must also be a non-public static field to be
			// listed.
			foreach (System.Reflection.MemberInfo member in type.GetMembers(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
			{
				System.Reflection.FieldInfo field = member as System.Reflection.FieldInfo;
				if ((null != field) && (field.FieldType == type))
				{
					CompareType val = (CompareType)field.GetValue(null);

					all.Add(val);
					s_typeDict[field.Name] = val;					// support the names
					s_typeDict[val.Symbol] = val;					// support the symbol
					s_typeDict[val.Index.ToString(CultureInfo.InvariantCulture)] = val;					// support the index
				}
			}

			all.Sort(delegate(CompareType a, CompareType b)
			{
				return a.Index.CompareTo(b.Index);
			});

			s_allTypes = all.AsReadOnly();
		}

		internal bool NeedsSecondValue
		{
			get { return this == Range; }
		}



		internal readonly int Index;
		internal readonly string Symbol;


		static Dictionary<string, CompareType> s_typeDict;
		static ReadOnlyCollection<CompareType> s_allTypes;

		public static implicit operator string(CompareType type)
		{
			return type.Symbol;
		}

		public static implicit operator int(CompareType type)
		{
			return type.Index;
		}
	}
}

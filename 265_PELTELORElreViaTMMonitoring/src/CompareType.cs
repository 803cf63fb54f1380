/*
 * Defines a fixed set of comparison operators as singleton instances, each with an index and a
 * display symbol, and resolves them from stored or edited values. ParseFrom and All first call
 * ReflectMembers, which builds the lookup tables lazily by reflecting over the static CompareType
 * fields. Implicit conversions let an instance stand in for its symbol or its index.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELTELOR.ElreVia.TMMonitoring
{
	internal sealed class CompareType
	{
		
		internal static CompareType Equal = new CompareType(0, "=");
		internal static CompareType Lower = new CompareType(1, "<");
		internal static CompareType Greater = new CompareType(2, ">");
		internal static CompareType Unequal = new CompareType(3, "<>");
		internal static CompareType LowerEqual = new CompareType(4, "<=");
		internal static CompareType HigherEqual = new CompareType(5, ">=");
		internal static CompareType Range = new CompareType(6, "Range");


		/// <summary>
		/// Position of the operator in All; ReflectMembers asserts that each Index equals its list
		/// position, so indexes must run from 0 without gaps or duplicates.
		/// </summary>
		internal readonly int Index;
		internal readonly string Symbol;

		private CompareType(int iIndex, string stName)
		{
			this.Index = iIndex;
			this.Symbol = stName;
		}

		public override string ToString()
		{
			return Symbol;
		}

		
		static Dictionary<string, CompareType> s_typeDict;
		static ReadOnlyCollection<CompareType> s_allTypes;
		
		
		/// <summary>
		/// An int is a list position, and an out-of-range int throws; null, an empty string or any
		/// object that is neither int nor string yields Equal; any other string must be a field
		/// name, a symbol or index text, or the dictionary lookup throws KeyNotFoundException.
		/// </summary>
		internal static CompareType ParseFrom(object value)
		{
			ReflectMembers();
			if (value is int)
				return s_allTypes[(int)value];

			string st = value as string;
			if (string.IsNullOrEmpty(st))
				return Equal;

			return s_typeDict[st];
		}

		static void ReflectMembers()
		{
			// s_allTypes is assigned last, so once it is set both tables are complete.
			if (s_allTypes != null)
			{
				Debug.Assert(s_typeDict != null);
				return;
			}

			List<CompareType> types = new List<CompareType>();
			s_typeDict = new Dictionary<string,CompareType>();
			Type type = typeof (CompareType);
			foreach (MemberInfo memberinfo in type.GetMembers(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				FieldInfo fieldinfo = memberinfo as FieldInfo;
				if (fieldinfo != null && fieldinfo.FieldType == type)
				{
					CompareType v = (CompareType)fieldinfo.GetValue(null);
					types.Add(v);
					// Each operator gets three keys; for example, LowerEqual is found under
					// "LowerEqual", "<=" and "4". For Range the name and the symbol are the same,
					// so the second write stores the same instance again.
					s_typeDict[fieldinfo.Name] = v;
					s_typeDict[v.Symbol] = v;
					s_typeDict[v.Index.ToString(CultureInfo.InvariantCulture)] = v;
				}
			}
			// Reflection does not guarantee field order, so sorting by Index makes s_allTypes[i]
			// the operator with Index i, which ParseFrom relies on for int input.
			types.Sort((CompareType a, CompareType b) => a.Index.CompareTo(b.Index));
			Debug.Assert(types.All((CompareType t) => ReferenceEquals(types[t.Index], t)));
			s_allTypes = types.AsReadOnly();
		}

		public static ReadOnlyCollection<CompareType> All
		{
			get 
			{ 
				ReflectMembers(); 
				return s_allTypes; 
			}
		}

		internal bool NeedsSecondValue
		{
			get { return ReferenceEquals(this, Range); }
		}

		public static implicit operator string(CompareType type) { return type.Symbol; }
		public static implicit operator int(CompareType type) { return type.Index; }


	}
}

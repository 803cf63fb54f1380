/*
 * Maps the names of string library functions to their return types, so a call can be typed from
 * its callee's name alone. A single instance is created on first read of Instance. Its private
 * constructor builds a case-insensitive table, and GetType looks up the callee's text in it.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
	/// <summary>
	/// Provides return types for functions from the standard library "Strings".
	/// </summary>
	internal sealed class StandardLibStringFunctionTypeProvider : IPredefinedCalleeTypeProvider
	{
		/// <summary>
		/// Private, so the table is built only through Instance.
		/// </summary>
		private StandardLibStringFunctionTypeProvider()
		{
			// All function names are in uppercase
			_htPredefinedTypes = new Dictionary<string, ICompiledType>(StringComparer.OrdinalIgnoreCase);
			// LEN, FIND and their W forms return an integer, since they give a length or a
			// position.
			_htPredefinedTypes.Add("LEN", TypeUtilities.IntType);
			_htPredefinedTypes.Add("FIND", TypeUtilities.IntType);
			_htPredefinedTypes.Add("CONCAT", TypeUtilities.StringType);
			_htPredefinedTypes.Add("INSERT", TypeUtilities.StringType);
			_htPredefinedTypes.Add("LEFT", TypeUtilities.StringType);
			_htPredefinedTypes.Add("MID", TypeUtilities.StringType);
			_htPredefinedTypes.Add("REPLACE", TypeUtilities.StringType);
			_htPredefinedTypes.Add("RIGHT", TypeUtilities.StringType);
			// W-prefixed functions return WStringType where the plain ones return StringType.
			_htPredefinedTypes.Add("WLEN", TypeUtilities.IntType);
			_htPredefinedTypes.Add("WFIND", TypeUtilities.IntType);
			_htPredefinedTypes.Add("WCONCAT", TypeUtilities.WStringType);
			_htPredefinedTypes.Add("WINSERT", TypeUtilities.WStringType);
			_htPredefinedTypes.Add("WLEFT", TypeUtilities.WStringType);
			_htPredefinedTypes.Add("WMID", TypeUtilities.WStringType);
			_htPredefinedTypes.Add("WREPLACE", TypeUtilities.WStringType);
			_htPredefinedTypes.Add("WRIGHT", TypeUtilities.WStringType);
		}

		internal static StandardLibStringFunctionTypeProvider Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new StandardLibStringFunctionTypeProvider();
				}
				return s_Instance;
			}
		}

		#region IPredefinedCalleeTypeProvider Members

		public ICompiledType GetType(ICallExpression callExpression)
		{
			ICompiledType result = null;
			if (callExpression != null)
			{
				IExpression callee = callExpression.Callee;
				if (callee != null)
				{
					// The callee's text is the lookup key, so "mid" or "MID" both give StringType.
					string name = callee.ToString();
					// On a miss TryGetValue leaves result null, as does a null call or callee, and
					// the caller receives null.
					_htPredefinedTypes.TryGetValue(name, out result);
				}
			}
			return result;
		}

		#endregion IPredefinedCalleeTypeProvider Members

		private static StandardLibStringFunctionTypeProvider s_Instance;

		private Dictionary<string, ICompiledType> _htPredefinedTypes;
	}
}

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;

	/// <summary>
	/// Monitoring entry whose value never changes; it reports state Ok, is never forced, and has no
	/// timestamp or raw bytes.
	/// </summary>
	internal sealed class ConstantOnlineVarRef : IOnlineVarRef
	{
		internal ConstantOnlineVarRef(object constantValue, TypeClass tc)
		{
			_constantValue = constantValue;
			// string.Format turns a null value into an empty string, so the DummyExpression
			// constructor does not throw on a null constant.
			_expression = new DummyExpression(
				DeriveType(tc),
				string.Format("{0}", constantValue)
				);
		}

		/// <summary>
		/// Gets a TypeExpression for a Type 
		/// </summary>
		private static ICompiledType DeriveType(TypeClass tc)
		{
			// Try the type dictionary first
			ICompiledType result;
			// A cached null for TYPE_UNKNOWN also hits here, so the unknown class is only looked
			// up once.
			if (s_dictTypes.TryGetValue(tc, out result))
			{
				return result;
			}

			// Not in the dictionary? Parse the type
			if (tc != TypeClass.TYPE_UNKNOWN)
			{
				// The type class name in upper case is parsed as a type declaration, so every
				// TypeClass member must read as a valid type name.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(tc.ToString().ToUpperInvariant(), false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				result = parser.ParseTypeDeclaration();
			}
			else
			{
				result = null;
			}

			// And put in dictionary
			s_dictTypes.Add(tc, result);
			return result;
		}

		public IExpression Expression
		{
			get
			{
				return _expression;
			}
		}

		public DateTime Timestamp
		{
			get
			{
				return DateTime.MinValue;
			}
		}

		public VarRefState State
		{
			get
			{
				return VarRefState.Ok;
			}
		}

		public bool Forced
		{
			get
			{
				return false;
			}
		}

		public object Value
		{
			get
			{
				return _constantValue;
			}
		}

		public byte[] RawValue
		{
			get
			{
				return null;
			}
		}

		public object PreparedValue
		{
			get
			{
				// Getting a prepared value is neither required nor implemented
				return null;
			}
			set
			{
				// Having a prepared value is neither required nor implemented
			}
		}

		public byte[] PreparedRawValue
		{
			get
			{
				// Getting a prepared raw value is neither required nor implemented
				return null;
			}
		}

		public void SuspendMonitoring()
		{
		}

		public void ResumeMonitoring()
		{
		}

		public string GetStateMessage()
		{
			return null;
		}

		public void Release()
		{
		}

		/// <summary>
		/// Never raised, because the value never changes.
		/// </summary>
		public event OnlineVarRefEventHandler Changed;

		private static Dictionary<TypeClass, ICompiledType> s_dictTypes = new Dictionary<TypeClass, ICompiledType>();

		private object _constantValue;
		private DummyExpression _expression;
	}
}

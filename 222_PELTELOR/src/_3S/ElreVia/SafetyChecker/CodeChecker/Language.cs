/*
 * Answers editor queries about what a safety code class allows: which variable scopes, declarable
 * types, conversions and operators a user may use, whether a scope is hidden, whether a
 * declaration may carry an initial value, whether a string is a valid identifier, and which type a
 * numeric literal gets. Methods taking a CodeClass first map it to an object type and code level
 * outside their try block, so a bad value surfaces as ArgumentException, then ask the SCCInternal
 * restriction rules, wrapping any failure there in ApplicationException. List results come from
 * enumerating the fixed constant arrays and are sorted with culture-sensitive String.Compare.
 * Scope strings are a base scope name, optionally followed by one space and one modifier name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using Lexical = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using VarAndTypeRestrictions = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using Declarations = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;
using Diagnosis = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
	/// <summary>
	/// Safety code checker response to requests from ElreVia IDE
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class Language
	{
		#region --------------------------------------------------------------------------------------------- Constants

		/// <summary>
		/// Separator between base scope and modifier in scope strings, e.g. "VAR_GLOBAL CONSTANT";
		/// the char and string forms must stay equal because parsing uses both.
		/// </summary>
		private const char CH_SCOPESEP = ' ';
		private const string ST_SCOPESEP = " ";
		/// <summary>
		/// Inputs to IsSafetyIdentifier longer than this throw ArgumentOutOfRangeException before
		/// any lexical rule runs.
		/// </summary>
		private const int STR_MAX_LENGTH = 65535;
		/// <summary>
		/// Returned by TypeOfNumber when a value fits neither SAFEINT nor SAFEDINT.
		/// </summary>
		private const string SAFELINT = "SAFELINT";

		/// <summary>
		/// Candidate types offered to users; GetUserVarTypes and GetUserConversions test only
		/// these, so a type left out here never appears in their results.
		/// </summary>
		private static readonly TypeClass[] ALL_USER_PREDEFTYPES = new TypeClass[]
		{
			TypeClass.BOOL,
			TypeClass.SAFEBOOL,
			TypeClass.BYTE,
			TypeClass.SAFEBYTE,
			TypeClass.DINT,
			TypeClass.SAFEDINT,
			TypeClass.DWORD,
			TypeClass.SAFEDWORD,
			TypeClass.INT,
			TypeClass.SAFEINT,
			TypeClass.TIME,
			TypeClass.SAFETIME,
			TypeClass.WORD,
			TypeClass.SAFEWORD
		};

		/// <summary>
		/// Candidate base scopes, both for building scope lists and for parsing scope strings;
		/// parsing does not depend on their order because a match needs an exact name or the name
		/// plus the separator.
		/// </summary>
		private static readonly ScopeBase[] ALL_USER_BASESCOPES = new ScopeBase[]
		{
			ScopeBase.VAR_STATIC,
			ScopeBase.VAR_GLOBAL,
			ScopeBase.VAR_EXTERNAL,
			ScopeBase.VAR,
			ScopeBase.VAR_INPUT,
			ScopeBase.VAR_OUTPUT,
			ScopeBase.VAR_IN_OUT
		};

		/// <summary>
		/// Modifiers combined with each base scope; NORMAL is also what parsing yields when a scope
		/// string has no modifier.
		/// </summary>
		private static readonly ScopeModifier[] ALL_SCOPEMODS = new ScopeModifier[]
		{
			ScopeModifier.CONSTANT,
			ScopeModifier.IOAPI,
			ScopeModifier.IOIN,
			ScopeModifier.IOOUT,
			ScopeModifier.NORMAL,
			ScopeModifier.SYSONLY
		};

		/// <summary>
		/// Operators offered at Basic level; GetUserOperators returns this same array instance on
		/// every such call.
		/// </summary>
		private static readonly string[] BASIC_OPS = new string[]
		{
			"AND",
			"OR"
		};

		/// <summary>
		/// Operators offered at every non-Basic level, likewise returned as a shared instance.
		/// </summary>
		private static readonly string[] ALL_OPS = new string[]
		{
			"ADD",
			"AND",
			"DIV",
			"EQ",
			"GE",
			"GT",
			"LE",
			"LT",
			"MUL",
			"MUX",
			"NE",
			"NOT",
			"OR",
			"SEL",
			"SUB",
			"XOR"
		};

		#endregion

		#region --------------------------------------------------------------------------------------------- IDE interface

		// --------------------------------------------------------------------------------------------------------------------
		// IDE language interface 
		// --------------------------------------------------------------------------------------------------------------------

		// --------------------------------------------------------------------------------------------------------------------
		internal static bool IsVarExternalAllowed(CodeClass codeClass)
		{
			SafetyObjectType otype;
			SafetyCodeLevel level;
			MyTranslateCodeClassThrowIfInvalid(codeClass, out otype, out level);

			try
			{
				string stScopeExplDiag;
				Diagnosis.Encode nDiagScopeExplDiag;
				// Only the base scope is checked here, unlike MyIsUserScope, which also checks the
				// modifier and the internal-declaration filter; diagnostics are discarded.
				return VarAndTypeRestrictions.RestrictScopes.IsBaseScopeAllowed(
					ScopeBase.VAR_EXTERNAL, otype, level,
					out stScopeExplDiag,
					out nDiagScopeExplDiag);
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static string[] GetUserVarScopes(CodeClass codeClass)
		{
			SafetyObjectType otype;
			SafetyCodeLevel level;
			MyTranslateCodeClassThrowIfInvalid(codeClass, out otype, out level);

			try
			{
				// Tests all 7 x 6 = 42 base/modifier pairs and keeps each pair MyIsUserScope
				// accepts, in its FullScope text form.
				List<string> vresultNotSorted = new List<string>();
				foreach (ScopeBase bs in ALL_USER_BASESCOPES)
				{
					foreach (ScopeModifier mod in ALL_SCOPEMODS)
					{
						if (MyIsUserScope(bs, mod, otype, level))
						{
							FullScope scThis = new FullScope(bs, mod);
							vresultNotSorted.Add(scThis.ToString());
						}
						else
						{
							//do not insert
						}
					}
				}

				// Copying into an array sized from the count returns a fresh array per call, so
				// callers cannot alter the list.
				string[] resultNotSorted = new string[vresultNotSorted.Count];
				vresultNotSorted.Sort(String.Compare);
				vresultNotSorted.CopyTo(resultNotSorted);

				return resultNotSorted;
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static string[] GetUserVarTypes(CodeClass codeClass)
		{
			SafetyObjectType otype;
			SafetyCodeLevel level;
			MyTranslateCodeClassThrowIfInvalid(codeClass, out otype, out level);

			try
			{
				List<string> vresultNotSorted = new List<string>();
				// A type is added at most once, as soon as any user scope combination accepts a
				// declaration of it.
				foreach (TypeClass tc in ALL_USER_PREDEFTYPES)
				{
					foreach (ScopeBase bs in ALL_USER_BASESCOPES)
					{
						// Once the type has been added, this break leaves the base-scope loop;
						// together with the check below it ends all scanning for this type.
						if (vresultNotSorted.Contains(tc.ToString()))
						{
							break;
						}
						else
						{
							//keep on checking
						}

						foreach (ScopeModifier mod in ALL_SCOPEMODS)
						{
							// After the inner break at the add, this check ends the modifier loop
							// on the next pass.
							if (vresultNotSorted.Contains(tc.ToString()))
							{
								break;
							}
							else
							{
								//keep on checking
							}

							if (MyIsUserScope(bs, mod, otype, level))
							{
								//note "globalizing" outside var_gobal causes PLCopen error
								ScopeBase bsDefn;
								ScopeModifier[] modsDefn;
								// A VAR_EXTERNAL NORMAL declaration is paired with a VAR_GLOBAL
								// definition under each of the six modifiers, and the type counts
								// as declarable if any of those pairings passes, e.g. if only
								// VAR_GLOBAL CONSTANT permits it.
								if (bs == ScopeBase.VAR_EXTERNAL && mod == ScopeModifier.NORMAL)
								{
									//this possibility is restricted externally
									bsDefn = ScopeBase.VAR_GLOBAL;
									modsDefn = ALL_SCOPEMODS;
								}
								else
								{
									// Every other combination is checked with the declaration and
									// the definition in the same scope.
									bsDefn = bs;
									modsDefn = new ScopeModifier[1] { mod };
								}

								foreach (ScopeModifier modDefn in modsDefn)
								{
									// The declared pair becomes PDecl and the definition pair
									// PDefn for the PLCopen check.
									IScopeProvider scp = new MyScopeProvider(bs, mod, bsDefn, modDefn);
									string stDiagScopeBad;
									if (VarAndTypeRestrictions.Plcopen.PredeftypeAllowsVarUse(
										level,
										VarAndTypeRestrictions.VarUse.Decl,
										scp,
										tc,
										out stDiagScopeBad))
									{
										vresultNotSorted.Add(tc.ToString());
										break;
									}

									//else continue to check this bs/mod combination
								}

							}
							else
							{
								//try next combination
							}
						}
					}
				}

				string[] resultNotSorted = new string[vresultNotSorted.Count];
				vresultNotSorted.Sort(String.Compare);
				vresultNotSorted.CopyTo(resultNotSorted);

				return resultNotSorted;
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static string[] GetUserConversions(CodeClass codeClass)
		{
			SafetyObjectType otype;
			SafetyCodeLevel level;
			MyTranslateCodeClassThrowIfInvalid(codeClass, out otype, out level);

			try
			{
				List<string> vresultNotSorted = new List<string>();
				// Code at GVL object type or External level gets an empty list without asking the
				// conversion rules.
				bool bAllowConversion =
					otype != SafetyObjectType.GVL
					&& level != SafetyCodeLevel.External;
				if (bAllowConversion)
				{
					// Tests all 14 x 14 = 196 ordered pairs, same-type pairs included, naming
					// accepted ones like "INT_TO_SAFEINT".
					foreach (TypeClass tcFrom in ALL_USER_PREDEFTYPES)
					{
						foreach (TypeClass tcTo in ALL_USER_PREDEFTYPES)
						{
							string stDiagConvNotAllowed;
							if (Lexical.Rules.PlcopenAllowsConversion(
								otype,
								level,
								tcFrom,
								tcTo,
								out stDiagConvNotAllowed))
							{
								vresultNotSorted.Add(tcFrom.ToString() + "_TO_" + tcTo.ToString());
							}
						}
					}
				}
				else
				{
					//conversion not allowed anywhere
				}

				string[] resultNotSorted = new string[vresultNotSorted.Count];
				vresultNotSorted.Sort(String.Compare);
				vresultNotSorted.CopyTo(resultNotSorted);

				return resultNotSorted;
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static string[] GetUserOperators(CodeClass codeClass)
		{
			SafetyObjectType otype;
			SafetyCodeLevel level;
			MyTranslateCodeClassThrowIfInvalid(codeClass, out otype, out level);

			try
			{
				// Basic level gets only AND and OR; Extended and External levels get all 16
				// operators.
				return level == SafetyCodeLevel.Basic ? BASIC_OPS : ALL_OPS;
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static bool DeclarationIsUserHidden(string stScope)
		{
			// The null check must precede parsing, which calls string methods on the scope.
			if (stScope == null)
			{
				throw new ArgumentNullException("stScope");
			}
			else
			{
				//just checking potential contract breach: not trusted
			}

			ScopeBase bc;
			ScopeModifier mod;
			// Parsing runs outside the try, so a malformed scope throws ArgumentException
			// unwrapped.
			MyTranslateScopeThrowIfInvalid(stScope, out bc, out mod);

			try
			{
				// Hidden only when the scope is a user scope in none of GVL, Program and
				// FunctionBlock at Extended level; if it is user-visible in any of them the result
				// is false. The leading true only aligns the conjuncts.
				return true
					&& !MyIsUserScope(bc, mod, SafetyObjectType.GVL, SafetyCodeLevel.Extended)
					&& !MyIsUserScope(bc, mod, SafetyObjectType.Program, SafetyCodeLevel.Extended)
					&& !MyIsUserScope(bc, mod, SafetyObjectType.FunctionBlock, SafetyCodeLevel.Extended)
					;
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Tell whether a scope/type combination may declare an initial value.
		/// No need to track contextual information like ANY_DERIVED_ENUM.
		/// This method doesn't track scope modifiers.
		/// </summary>
		internal static bool DeclarationAllowsInitialValue(string stScope, string stType)
		{
			if (stScope == null)
			{
				throw new ArgumentNullException("stScope");
			}
			else
			{
				//just checking potential contract breach
			}
			if (stType == null)
			{
				throw new ArgumentNullException("stType");
			}
			else
			{
				//just checking potential contract breach
			}

			// Only the base scope is parsed, so a modifier suffix such as " CONSTANT" is neither
			// validated nor considered.
			ScopeBase scope = MyGetUserBaseScopeThrowIfInvalid(stScope);

			try
			{
				string stDiagScopeBanned;
				Diagnosis.Encode nDiagScopeBanned;
				string stDiagType;
				// The parsed base scope is passed for both scope arguments, and the result is true
				// only when the scope allows initialisation and the type name is accepted by the
				// elementary-type classifier.
				return true
					&& VarAndTypeRestrictions.RestrictInit.ScopeAllowsInit(
						scope,
						scope,
						out stDiagScopeBanned,
						out nDiagScopeBanned)
					&& Lexical.ReservedNames.ClassifyReservedElementaryTypeName(
						stType,
						out stDiagType);
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// This doesn't check semantic issues such as being reserved
		/// </summary>
		internal static bool IsSafetyIdentifier(string st, bool bExtFbObjName)
		{
			if (st == null)
			{
				throw new ArgumentNullException("st");
			}
			else
			{
				//just checking potential contract breach
			}
			// Length is checked before the try, so an overlong string throws
			// ArgumentOutOfRangeException unwrapped.
			if (st.Length > STR_MAX_LENGTH)
			{
				throw new ArgumentOutOfRangeException("st");
			}
			else
			{
				//lengths feasible
			}

			try
			{
				// The flag selects object-name rules at External level; otherwise variable or
				// label identifier rules apply with an empty second argument.
				if (bExtFbObjName)
				{
					string stDiagNV;
					return Lexical.Rules.IsObjnameIdentifier(
						SafetyCodeLevel.External,
						st,
						out stDiagNV);
				}
				else
				{
					string stDiagNV;
					return Lexical.Rules.IsVarOrLabelIdentifier(
						st,
						"",
						out stDiagNV);
				}
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		internal static string TypeOfNumber(long nRawValue)
		{
			try
			{
				// Ranges are tried from narrowest to widest, so a value fitting both SAFEINT and
				// SAFEDINT is reported as SAFEINT; swapping the tests would label small literals
				// SAFEDINT.
				if (Lexical.Rules.IsUserValueInRange(nRawValue, TypeClass.SAFEINT))
				{
					return TypeClass.SAFEINT.ToString();
				}
				else if (Lexical.Rules.IsUserValueInRange(nRawValue, TypeClass.SAFEDINT))
				{
					return TypeClass.SAFEDINT.ToString();
				}
				else
				{
					return SAFELINT;
				}
			}
			catch (Exception e)
			{
				throw new ApplicationException("internal error", e);
			}
		}
		// --------------------------------------------------------------------------------------------------------------------

		#endregion

		#region --------------------------------------------------------------------------------------------- Internal tools

		// --------------------------------------------------------------------------------------------------------------------
		// Internal tools
		// --------------------------------------------------------------------------------------------------------------------
		// --------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Translate a "standard metafile format" scope to its code checker equivalent
		/// </summary>
		private static void MyTranslateScopeThrowIfInvalid(string stScope, out ScopeBase bcRESULT, out ScopeModifier modRESULT)
		{
			// "VAR_GLOBAL CONSTANT" yields VAR_GLOBAL and CONSTANT, while "VAR" yields VAR and
			// NORMAL; either step throws ArgumentException on an unknown part.
			bcRESULT = MyGetUserBaseScopeThrowIfInvalid(stScope);
			modRESULT = MyGetModifierThrowIfInvalid(stScope);
		}
		// --------------------------------------------------------------------------------------------------------------------
		private static ScopeBase MyGetUserBaseScopeThrowIfInvalid(string stScope)
		{
			foreach (ScopeBase bc in ALL_USER_BASESCOPES)
			{
				string stScopeBase = bc.ToString();
				// Matching the exact name or the name plus the separator keeps "VAR" from matching
				// "VAR_INPUT" or "VAR_OUTPUT".
				if (stScope == stScopeBase
					|| stScope.StartsWith(stScopeBase + ST_SCOPESEP))
				{
					return bc;
				}
				else
				{
					//keep on searching
				}
			}

			throw new ArgumentException("Invalid scope", "stScope");
		}
		// --------------------------------------------------------------------------------------------------------------------
		private static ScopeModifier MyGetModifierThrowIfInvalid(string stScope)
		{
			// No separator means no modifier was written, so NORMAL is assumed.
			if (!(stScope.Contains(ST_SCOPESEP)))
			{
				return ScopeModifier.NORMAL;
			}
			else
			{
				// Everything after the first space must equal a modifier name exactly, so "VAR
				// CONSTANT X" or a doubled space throws.
				string stScopeMod = stScope.Substring(stScope.IndexOf(CH_SCOPESEP) + 1);
				foreach (ScopeModifier mod in ALL_SCOPEMODS)
				{
					string stMod = mod.ToString();
					if (stScopeMod == stMod)
					{
						return mod;
					}
					else
					{
						//keep on searching
					}
				}

				throw new ArgumentException("Invalid scope", "stScope");
			}
		}
		// --------------------------------------------------------------------------------------------------------------------
		private static bool MyIsUserScope(ScopeBase bs, ScopeModifier mod, SafetyObjectType otypeContext, SafetyCodeLevel levelContext)
		{
			// A pair is a user scope when the base scope is allowed for the object type and level,
			// the modifier is allowed on that base at that level, and the pair is not an internal
			// declaration; the diagnostic out values are reused and discarded.
			return true
				&& VarAndTypeRestrictions.RestrictScopes.IsBaseScopeAllowed(
					bs,
					otypeContext,
					levelContext,
					out string stScopeExplDiag,
					out Diagnosis.Encode nDiagScopeExplDiag)
				&& VarAndTypeRestrictions.RestrictModifiers.IsScopeModifierAllowed(
					bs,
					mod,
					levelContext,
					out stScopeExplDiag,
					out nDiagScopeExplDiag)
				&& !Declarations.Rules.Is3SInternalDeclaration(
					new FullScope(bs, mod))
				;
		}
		// --------------------------------------------------------------------------------------------------------------------
		private static void MyTranslateCodeClassThrowIfInvalid(CodeClass codeClass, out SafetyObjectType otypeRESULT, out SafetyCodeLevel levelRESULT)
		{
			// GVL always maps to Extended level, and External level is reached only through
			// FBExternal; any other enumeration value throws ArgumentException.
			switch (codeClass)
			{
				case CodeClass.GVL:
					otypeRESULT = SafetyObjectType.GVL;
					levelRESULT = SafetyCodeLevel.Extended;
					break;
				case CodeClass.FBBasic:
					otypeRESULT = SafetyObjectType.FunctionBlock;
					levelRESULT = SafetyCodeLevel.Basic;
					break;
				case CodeClass.PRGBasic:
					otypeRESULT = SafetyObjectType.Program;
					levelRESULT = SafetyCodeLevel.Basic;
					break;
				case CodeClass.FBExtended:
					otypeRESULT = SafetyObjectType.FunctionBlock;
					levelRESULT = SafetyCodeLevel.Extended;
					break;
				case CodeClass.PRGExtended:
					otypeRESULT = SafetyObjectType.Program;
					levelRESULT = SafetyCodeLevel.Extended;
					break;
				case CodeClass.FBExternal:
					otypeRESULT = SafetyObjectType.FunctionBlock;
					levelRESULT = SafetyCodeLevel.External;
					break;
				default:
					throw new ArgumentException("invalid enumeration value", "codeClass");
			}
		}

		// --------------------------------------------------------------------------------------------------------------------

		#endregion


		#region --------------------------------------------------------------------------------------------- Delegate classes

		//delegate classes
		// --------------------------------------------------------------------------------------------------------------------
		private class MyScopeProvider : IScopeProvider
		{
			// --------------------------------------------------------------------------------------------------------------------
			internal MyScopeProvider(ScopeBase bsDecl, ScopeModifier modDecl, ScopeBase bsDefn, ScopeModifier modDefn)
			{
				// Both scope pairs are fixed at construction and exposed read-only through PDecl
				// and PDefn.
				this._scDecl = new FullScope(bsDecl, modDecl);
				this._scDefn = new FullScope(bsDefn, modDefn);
			}
			// --------------------------------------------------------------------------------------------------------------------
			public FullScope PDecl
			{
				get
				{
					FullScope result = _scDecl;
					return result;
				}
			}
			// --------------------------------------------------------------------------------------------------------------------
			public FullScope PDefn
			{
				get
				{
					FullScope result = _scDefn;
					return result;
				}
			}
			// --------------------------------------------------------------------------------------------------------------------
			private FullScope _scDecl;
			private FullScope _scDefn;
		}

		//delegate classes
		#endregion

	}

}

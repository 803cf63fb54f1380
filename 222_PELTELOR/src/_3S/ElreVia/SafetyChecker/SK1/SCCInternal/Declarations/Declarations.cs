/*
 * Classifies declaration scopes and checks that an external import matches its global definition,
 * returning an error key instead of reporting anything. DeclSummaryChecker uses these rules with a
 * reporter. It gives one summary verdict per declaration part: no declarations at all,
 * out-commented declarations, or too many declarations. It then runs per-declaration usefulness
 * passes. The local and global passes split the cursor's declarations on IecIsExportedGlobal, so
 * each declaration is judged by at most one pass. Both passes end in MyCheckUseless, which picks
 * one message from the recorded uses and the access the scope requires.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.CmdRouting;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations
{
	/// <summary>
	/// Everything related to IEC aspects of declarations.
	/// </summary>
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal static class Rules
	{
		/// <summary>
		/// Defined externally and accessible via IEC rules from within this object.
		/// </summary>
		internal static bool IecIsExportedGlobal( FullScope scope )
		{
			// Only the base scope counts here, so a global with any modifier, SYSONLY included, is
			// treated as exported.
			bool bExported = (ScopeBase.VAR_GLOBAL == scope.BaseScope
				|| ScopeBase.VAR_GLOBAL_OUTSIGN == scope.BaseScope);
			return bExported;
		}

		/// <summary>
		/// Imports external variables via IEC rules into this object.
		/// </summary>
		internal static bool IecIsImportingExternal( FullScope scope )
		{
			bool bImporting = (ScopeBase.VAR_EXTERNAL == scope.BaseScope);
			return bImporting;
		}

		/// <summary>
		/// Adjust modifiers of external and global variables.
		/// </summary>
		/// <param name="modExt">modifier of imported external</param>
		/// <param name="modGlob">modifier of defined/exported global</param>
		internal static bool IecImportMatchesModifier( SafetyCodeLevel levelDeclcontext, ScopeModifier modExt, ScopeModifier modGlob
			, out string errkeyScopeXVarY )
		{
			// The global's modifier decides the rule. For example, a CONSTANT global needs a
			// CONSTANT external, and an IOIN global needs a NORMAL external. The out key is set to
			// null only on success.
			switch (modGlob)
			{
				case ScopeModifier.CONSTANT:
				case ScopeModifier.SYSONLY:
					if (modExt != modGlob)
					{
						errkeyScopeXVarY = "V15a_WrongModifierInScopeXVarY";
						return false;
					}
					break;
				case ScopeModifier.NORMAL:
					// This test runs before the modifier comparison, so at Basic level a reference
					// to a NORMAL global fails even when both modifiers are NORMAL.
					if (SafetyCodeLevel.Basic == levelDeclcontext)
					{
						errkeyScopeXVarY = "V18_bas_RefToNormalGlobalNotAllowed";
						return false;
					}
					// Outside Basic level, an external of a NORMAL global may keep NORMAL or
					// narrow it to CONSTANT. SYSONLY or IO modifiers on the external are rejected.
					if (modExt != modGlob && modExt != ScopeModifier.CONSTANT)
					{
						errkeyScopeXVarY = "V15a_WrongModifierInScopeXVarY";
						return false;
					}
					break;
				case ScopeModifier.IOIN:
				case ScopeModifier.IOOUT:
				case ScopeModifier.IOAPI:
					if (ScopeModifier.NORMAL != modExt)
					{
						errkeyScopeXVarY = "V15b_ExternalOfIoVarHaveNoModifier";
						return false;
					}
					break;
				default:
					// Any modifier not listed throws, so callers never see a result for it.
					throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			errkeyScopeXVarY = null;
			return true;
		}

		internal static bool IecImportMatchesType( string stTypeOfExternal, string stTypeOfGlobal
			, out string errkeyTypeXVarY )
		{
			// Types are compared as IEC names by XIdentifier.IsMatchingIec, not as plain strings.
			if (!XIdentifier.IsMatchingIec(stTypeOfExternal,stTypeOfGlobal))
			{
				errkeyTypeXVarY = "V16_iec_LMMWrongTypeXForExternalY";
				return false;
			}
			else
			{
				errkeyTypeXVarY = null;
				return true;
			}
		}

		internal static bool Is3SInternalDeclaration( FullScope scope )
		{
			// Static and sub variables count as internal, and so do globals and externals only
			// when they carry SYSONLY.
			bool bInternal = (scope.BaseScope == ScopeBase.VAR_STATIC
				|| scope.BaseScope == ScopeBase.VAR_SUB
				|| (scope.BaseScope == ScopeBase.VAR_GLOBAL && scope.Modifier == ScopeModifier.SYSONLY)
				|| (scope.BaseScope == ScopeBase.VAR_EXTERNAL && scope.Modifier == ScopeModifier.SYSONLY));
			return bInternal;
		}

		internal static bool IsConflictingWithGlobal( ScopeBase sb )
		{
			// Globals and ordinary locals or parameters can clash with a global name. Static,
			// external and sub declarations cannot.
			switch (sb)
			{
				case ScopeBase.VAR_GLOBAL:
				case ScopeBase.VAR_GLOBAL_OUTSIGN:
					return true;
				case ScopeBase.VAR:
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_OUTPUT:
				case ScopeBase.VAR_IN_OUT:
					return true;
				case ScopeBase.VAR_STATIC:
				case ScopeBase.VAR_EXTERNAL:
				case ScopeBase.VAR_SUB:
					return false;
				default:
					throw new InternalLogicErrorException(CodesClass.Scopes);
			}
		}

		/// <summary>
		/// Decide whether declaration blocks a name of a globally visible object.
		/// </summary>
		internal static bool IsConflictingWithObject( FullScope scope, XIdentifier ident, IObjectMetaInfo contextinfo
			, bool bInLibrary )
		{
			// Each filter can only veto. The result is true only for a non-internal declaration in
			// a clashing scope that is either exported or under object-limit checking, and whose
			// name differs from its own object's name.
			if (Is3SInternalDeclaration(scope))
			{
				return false;
			}
			if (!IsConflictingWithGlobal(scope.BaseScope))
			{
				return false;
			}
			if (!IecIsExportedGlobal(scope) && !Global.Rules.WarnObjectLimits(contextinfo.Level,bInLibrary))
			{
				return false;
			}
			// A declaration named like the object that contains it is not counted as blocking that
			// object.
			if (ident.IsMatchingIec(contextinfo.ObjectName))
			{
				return false;
			}
			return true;
		}
	}	// class Rules

	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal static class DeclSummaryChecker
	{
		internal static void CheckDeclarationPartSummary(
			AbstractObjectProvider opro
			, int nEffectiveUserDeclarations, int nOutcommentedDeclarations
			, Reporter rep
			, CheckerParams chkparms
			)
		{
			if (null == opro)
			{
				throw new ArgumentNullException("opro");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			if (null == chkparms)
			{
				throw new ArgumentNullException("chkparms");
			}

			ICodeObject cobj = opro.PObject;
			IObjectMetaInfo metainfo = cobj.ObjectMetaInfo;
			IPositionProvider ppDpart = opro.PPosDeclpart;

			string keyNoDeclAtAll;
			// The no-declarations case wins over the out-commented case. With 0 effective and 2
			// out-commented declarations the sum is 2, so the second branch warns with the count
			// 2.
			if (0 == nEffectiveUserDeclarations + nOutcommentedDeclarations
				&& Global.Rules.WarnNoUserDeclarationsAtAll(opro,out keyNoDeclAtAll))
			{
				// Tasks get an error here, and every other object type gets only a warning.
				if (SafetyObjectType.Task == metainfo.Type)
				{
					rep.UserError(ppDpart,keyNoDeclAtAll,metainfo.ObjectName);
				}
				else
				{
					rep.UserWarning(Warn.NoEffect,ppDpart,keyNoDeclAtAll,metainfo.ObjectName);
				}
			}
			else if (nOutcommentedDeclarations > 0)
			{
				string key;
				if (Global.Rules.WarnOutcommentedDeclarations(metainfo.Type, out key))
				{
					rep.UserWarning(Warn.Outcommented,ppDpart,key, nOutcommentedDeclarations);
				}
				else
				{
					// no warning
				}
			}

			// This runs independently of the checks above. A limit of 0 disables it. With a limit
			// of 50 and 51 effective declarations, the warning carries 51 and 50.
			if (Global.Rules.WarnObjectLimits(metainfo.Level,opro.PIsLibraryElement)
				&& chkparms.MaxNumUserDeclarations > 0
				&& nEffectiveUserDeclarations > chkparms.MaxNumUserDeclarations)
			{
				rep.UserWarning(Warn.UserLimit,ppDpart
					,"V01wL_NDeclarationsExceedLimitOfM"
					, nEffectiveUserDeclarations, chkparms.MaxNumUserDeclarations);
			}
			else
			{
				// no limit or no check due to metrics
			}
		}


		internal static void CheckUselessLocalDeclarations( DeclarationCursor dcur, IUserReporter rep )
		{
			if (null == dcur)
			{
				throw new ArgumentNullException("dcur");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}
			// Objects at Implicit or External level get no usefulness warnings for their local
			// declarations.
			if (SafetyCodeLevel.Implicit == dcur.ContextObjectMetaInfo.Level
				|| SafetyCodeLevel.External == dcur.ContextObjectMetaInfo.Level)
			{
				return;
			}

			// The cursor is advanced before its first test, so it must arrive positioned before
			// the first entry.
			for (dcur.MoveNext(false); dcur.Valid; dcur.MoveNext(false))
			{
				// Exported globals are left to CheckUselessGlobalDeclarations, which takes exactly
				// the complementary set.
				if (Rules.IecIsExportedGlobal(dcur.PDecl))
				{
					// not our job, is checked in another object
					continue;
				}
				MyCheckUseless(dcur,rep);
			}
		}

		internal static void CheckUselessGlobalDeclarations( DeclarationCursor dcur, IUserReporter rep )
		{
			if (null == dcur)
			{
				throw new ArgumentNullException("dcur");
			}
			if (null == rep)
			{
				throw new ArgumentNullException("rep");
			}

			for (dcur.MoveNext(false); dcur.Valid; dcur.MoveNext(false))
			{
				if (!Rules.IecIsExportedGlobal(dcur.PDecl))
				{
					// not our job, is checked in another object
					continue;
				}
				// Unlike the local pass, this pass runs at every code level. It only drops SYSONLY
				// globals.
				if (ScopeModifier.SYSONLY == dcur.PDecl.Modifier)
				{
					// globals for configs are not reported
					continue;
				}
				MyCheckUseless(dcur,rep);
			}
		}

		/// <summary>
		/// Non-elementary declarations are judged only by their uses. An instance whose type must
		/// be called exactly once gets an error if it is never called; otherwise a warning is given
		/// only when it has no use at all. Elementary ones compare their uses with the access the
		/// scope requires.
		/// </summary>
		private static void MyCheckUseless( AbstractDeclarationProvider dpro, IUserReporter rep )
		{
			DeclarationAttributes da = dpro.PAttribs;
			string stIgnored;
			Encode encIgnored;
			if (!da.PIsElementary)
			{
				if (null == da.FirstCalleeUse
					&& Plcopen.MustCallInstancesExactlyOnce(da.PInsttype))
				{
					rep.UserError(dpro,"I03_plcopen_VarXCallonceFbYRequiresCall"
						,dpro.PVarname,dpro.PTypename);
				}
				else if (null == da.FirstReadUse
					&& null == da.FirstLValueUse
					&& null == da.FirstCalleeUse)
				{
					rep.UserWarning(Warn.UnusedVar,dpro,"I13WU_UselessVar_XNoCallNoPass",dpro.PVarname);
				}
			}
			else if (da.IsGlobalWithImports || null != da.FirstCalleeUse)
			{
				// ignore conditional compilations vars
				// ignore external instances initialized by config, must be called
			}
			else
			{
				// are there uses?
				Access accessRead = RestrictAccess.ReadableByScope(ReadType.OperandTree
					, da, out stIgnored);
				// The assignment requirement depends on the code level of the declaring object,
				// while the read requirement depends only on the attributes.
				Access accessLvalue = RestrictAccess.NormalAssignableByScope(dpro.ContextObjectMetaInfo.Level
					, da, out stIgnored);
				// A missing required read takes priority over a missing required assignment. This
				// gives "never used" when there is also no assignment, and "assigned but never
				// read" otherwise.
				if (null == da.FirstReadUse && Access.WRequired == accessRead)
				{
					if (null == da.FirstLValueUse)
					{
						rep.UserWarning(Warn.UnusedVar,dpro
							, "I13WU_UselessVar_DeclaredXNeverUsed", dpro.PVarname);
					}
					else
					{
						rep.UserWarning(Warn.UnusedVar,dpro
							,"I13WU_UselessVar_XAssignedButNeverRead",dpro.PVarname);
					}
				}
				else if (null == da.FirstLValueUse && Access.WRequired == accessLvalue)
				{
					// The variable is read but never assigned, although its scope requires an
					// assignment.
					if (null == da.FirstReadUse)
					{
						rep.UserWarning(Warn.UnusedVar,dpro
							, "I13WU_UselessVar_DeclaredXNeverUsed", dpro.PVarname);
					}
					else
					{
						// The CONSTANT suggestion needs a NORMAL declaration whose scope allows
						// CONSTANT at this level. The definition's modifier must also reject a
						// CONSTANT import at Extended level, for example SYSONLY or an IO
						// modifier. For a NORMAL or CONSTANT definition the import check returns
						// true, so the assign-required message is used.
						if (ScopeModifier.NORMAL == dpro.PDecl.Modifier
							&& RestrictModifiers.IsScopeModifierAllowed(dpro.PDecl.BaseScope
								,ScopeModifier.CONSTANT, dpro.ContextObjectMetaInfo.Level, out stIgnored, out encIgnored)
							&& !Rules.IecImportMatchesModifier(SafetyCodeLevel.Extended, ScopeModifier.CONSTANT
								, dpro.PDefn.Modifier, out stIgnored))
						{
							rep.UserWarning(Warn.UnusedVar,dpro
								, "I13WU_UselessVar_ValueOfXNeverChangedShouldBeConst"
								,dpro.PDecl.ToString(),dpro.PVarname);
						}
						else
						{
							rep.UserWarning(Warn.UnusedVar,dpro
								, "I13WU_UselessVar_ScopeXVarYRequiresAssign"
								,dpro.PDecl.ToString(),dpro.PVarname);
						}
					}
				}
				else
				{
					// ok
				}
			}
		}
	}	// class DeclSummaryChecker
}	// namespace

/*
 * Answers safety-checker questions about function blocks and predefined elementary types. It
 * decides whether a function block type reference is allowed, and whether a type's usage forces
 * its instances to be called exactly once. Its main job is to judge whether a variable of a
 * predefined elementary type may appear in a given declaration and definition scope.
 * PredeftypeAllowsVarUse and PredeftypeAllowsExtendedImportOfGlobal pick a subset rule object
 * (Basic or Extended) and hand over to MyPredeftypeAllowsVar. That method dispatches by type class
 * to a per-type helper, and each helper asks the subset object for an error key. A null key means
 * allowed, so every verdict is read from that key alone.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class Plcopen
	{
//----------------------------------------
// Use restrictions for FB instances
//----------------------------------------

		private static readonly string[] BASIC_STD_FBS = new[] {"CTU", "CTD", "CTUD", "TON", "TOF", "TP"};
		/// <summary>
		/// Both tables hold upper-case names, and the lookups below compare them with the input
		/// after ToUpperInvariant, so matching ignores the case of the input.
		/// </summary>
		private static readonly string[] EXTENDED_NONBASIC_STD_FBS = new[] {"SR", "RS", "F_TRIG", "R_TRIG"};

		/// <summary>
		/// A null provider yields false; otherwise the result is true only when the type's meta
		/// info usage is Callonce.
		/// </summary>
		internal static bool MustCallInstancesExactlyOnce(AbstractObjectProvider oproInstType)
		{
			bool bResult = (null != oproInstType
				&& SafetyUseage.Callonce == oproInstType.PObject.ObjectMetaInfo.Useage);
			return bResult;
		}

		/// <summary>
		/// Rules are tried in a fixed order: basic standard FBs, then non-basic ones, then the SF_
		/// variants of each. A name found in the basic table is accepted at any level, and a name
		/// found in the non-basic table is accepted only when bExtended is set. A name that matches
		/// nothing is rejected. A null type name throws ArgumentNullException.
		/// </summary>
		internal static bool FbtyperefAllowed(bool bExtended, string stFBType)
		{
			if (null == stFBType)
				throw new ArgumentNullException("stFBType");
			string stUpper = stFBType.ToUpperInvariant();

			string stTypePart;
			// Names that the reserved-name classifier does not report as reserved are accepted at
			// once, so the tables below only restrict reserved names; the classifier is given the
			// name before upper-casing.
			if (!Lexical.ReservedNames.ClassifyReservedFbName(stFBType, out stTypePart))
				return true;

			// 1. Always allowed: Basic std FB
			if (null != Array.Find(
				BASIC_STD_FBS, new Predicate<string>(stUpper.Equals)))
			{
				return true;
			}
			// 2. Only allowed in extended scope: Non-basic std FB SR, RS, F_TRIG, R_TRIG
			if (null != Array.Find(
				EXTENDED_NONBASIC_STD_FBS, new Predicate<string>(stUpper.Equals)))
			{
				return bExtended;
			}
			// 3. Always allowed: Safety variant (SF_) of a basic std FB
			if (stUpper.StartsWith("SF_") && null != Array.Find(
				BASIC_STD_FBS, new Predicate<string>(stUpper.Substring("SF_".Length).Equals)))	//lint !e666 //lint !e777
			{
				return true;
			}
			// 4. Only allowed in extended scope: Safety variant (SF_) of SR, RS, F_TRIG, R_TRIG
			if (stUpper.StartsWith("SF_") && null != Array.Find(
				EXTENDED_NONBASIC_STD_FBS, new Predicate<string>(stUpper.Substring("SF_".Length).Equals)))	//lint !e666 // !e777
			{
				return bExtended;
			}
			// Otherwise
			return false;
		}
		
		/// <summary>
		/// Checks a global with modifier modGlob as if a VAR_EXTERNAL declaration imported it under
		/// the Extended subset. A VAR_GLOBAL definition scope is built from modGlob, and the use is
		/// VarUse.Decl with a non-sub declaration, so the type rules are always applied. The error
		/// key is discarded and only the verdict is returned.
		/// </summary>
		internal static bool PredeftypeAllowsExtendedImportOfGlobal(ScopeModifier modGlob, TypeClass tc)
		{
			FullScope scopeFake = new FullScope(ScopeBase.VAR_GLOBAL, modGlob);
			string outErrkeyVarXTypeT;
			bool bRes = MyPredeftypeAllowsVar(SubsetDeltas.ExtendedVarTypes.Delta,	//lint !e666
				VarUse.Decl, ScopeBase.VAR_EXTERNAL, scopeFake, tc, out outErrkeyVarXTypeT);
			return bRes;
		}

		/// <summary>
		/// Basic and Extended levels select their own subset delta and check the scope's
		/// declaration base scope and definition scope. Any other level accepts everything with a
		/// null key. A null scope throws ArgumentNullException.
		/// </summary>
		internal static bool PredeftypeAllowsVarUse(SafetyCodeLevel level, VarUse use, IScopeProvider scope, TypeClass tcEffective, out string outErrkeyVarXTypeT)
		{
			if (null == scope)
				throw new ArgumentNullException("scope");
			switch(level)
			{
			case SafetyCodeLevel.Basic:	return MyPredeftypeAllowsVar(SubsetDeltas.BasicVarTypes.Delta, use, scope.PDecl.BaseScope, scope.PDefn, tcEffective, out outErrkeyVarXTypeT);	//lint !e666
			case SafetyCodeLevel.Extended:	return MyPredeftypeAllowsVar(SubsetDeltas.ExtendedVarTypes.Delta, use, scope.PDecl.BaseScope, scope.PDefn, tcEffective, out outErrkeyVarXTypeT);	//lint !e666
			default: outErrkeyVarXTypeT = null; return true;
			}
		}

		/// <summary>
		/// Type rules apply only when exactly one of two conditions holds: the declaration is not
		/// VAR_SUB, or the use is not a declaration. So a plain declaration of a non-sub variable
		/// is checked, and so is a non-declaring use of a sub element. A non-sub variable used
		/// after declaration passes unchecked, as does a sub element being declared.
		/// </summary>
		private static bool MyPredeftypeAllowsVar(SubsetDeltas.ISubsetVarTypes subset, VarUse use, ScopeBase scopeDecl, FullScope scopeDefn, TypeClass tcEffective, out string outErrkeyVarXTypeT)
		{
			bool bDeclNonsub = (ScopeBase.VAR_SUB != scopeDecl);
			bool bDefnNonsub = (VarUse.Decl != use);
			if (bDefnNonsub == bDeclNonsub)
			{
				outErrkeyVarXTypeT = null;
			}
			else
			{
				switch (tcEffective)
				{
				// Elementary types accepted w/o limitations
				case TypeClass.BOOL:
				case TypeClass.SAFEBOOL:
					outErrkeyVarXTypeT = null;
					break;
				case TypeClass.INT:
				case TypeClass.SAFEINT:
				case TypeClass.DINT:
				case TypeClass.SAFEDINT:	MyIntDintAllowsVar(subset, scopeDecl, scopeDefn.Modifier, out outErrkeyVarXTypeT);	break;
				case TypeClass.TIME:
				case TypeClass.SAFETIME:	MyTimeAllowsVar(subset, use, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);	break;
				// Elementary types with specific restrictions
				case TypeClass.WORD:
				case TypeClass.SAFEWORD:	MyWordAllowsVar(subset, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);	break;
				case TypeClass.BYTE:
				case TypeClass.SAFEBYTE:
				case TypeClass.DWORD:
				case TypeClass.SAFEDWORD:	MyByteDwordAllowsVar(subset, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);	break;
				// Only the type classes listed above are handled; any other effective type class
				// throws an internal logic error.
				default:	throw new InternalLogicErrorException(CodesClass.PredefTypes);
				}
			}

			// The verdict is taken solely from the error key: null means allowed.
			return (null == outErrkeyVarXTypeT);
		}

		private static void MyIntDintAllowsVar(SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
		{
			bool bConstModDefn = (ScopeModifier.CONSTANT == modDefn);

			// Sub-element accesses of INT and DINT types carry no restriction; non-sub
			// declarations go to the subset rule, with a flag for whether the definition is
			// CONSTANT.
			if (ScopeBase.VAR_SUB == scopeDecl)
			{
				outErrkeyVarXTypeT = null;
				return;
			}

			outErrkeyVarXTypeT = subset.ChkNumericVarNonsubDecl(bConstModDefn);
		}

		private static void MyTimeAllowsVar(SubsetDeltas.ISubsetVarTypes subset, VarUse use, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
		{
			bool bConstModDefn = (ScopeModifier.CONSTANT == modDefn);
			switch (scopeDecl)
			{
			case ScopeBase.VAR_EXTERNAL:
			case ScopeBase.VAR_GLOBAL:
			case ScopeBase.VAR_GLOBAL_OUTSIGN:
				// Globals mapped to I/O (IOIN or IOOUT) use the I/O rule; other globals pass
				// whether the definition is CONSTANT.
				if (ScopeModifier.IOIN == modDefn || ScopeModifier.IOOUT == modDefn)	//lint !e777
					outErrkeyVarXTypeT = subset.ChkTimeVarGlobalAtIO();
				else
					outErrkeyVarXTypeT = subset.ChkTimeVarGlobalNonIO(bConstModDefn);
				break;
			case ScopeBase.VAR:	outErrkeyVarXTypeT = subset.ChkTimeVarLocal(bConstModDefn);	break;
			// A TIME declared as the block's own input is always accepted.
			case ScopeBase.VAR_INPUT:	outErrkeyVarXTypeT = null;	break;
			case ScopeBase.VAR_STATIC:
			case ScopeBase.VAR_OUTPUT:
			case ScopeBase.VAR_IN_OUT:	outErrkeyVarXTypeT = subset.ChkTimeVarForbiddenScope;	break;
			case ScopeBase.VAR_SUB:
				// MyPredeftypeAllowsVar never routes a VAR_SUB declaration with VarUse.Decl here,
				// so reaching this throw means the caller bypassed that filter.
				if (VarUse.Decl == use)
					throw new InternalLogicErrorException();	// Must be handled in outer function
				bool bConstInputAssign = (VarUse.ConstInputAssign == use);
				// A sub-element access is judged by the element's definition scope. Outputs are
				// checked with the CONSTANT flag, and inputs with whether the use is a constant
				// input assignment; any other definition scope throws.
				switch (scopeDefn)
				{
				case ScopeBase.VAR_OUTPUT:	outErrkeyVarXTypeT = subset.ChkTimeVarAccessOutput(bConstModDefn);	break;
				case ScopeBase.VAR_INPUT:	outErrkeyVarXTypeT = subset.ChkTimeVarAccessInput(bConstInputAssign);	break;
				default:	throw new InternalLogicErrorException();
				}
				break;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		private static void MyWordAllowsVar(SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
		{
			bool bConstModDefn = (ScopeModifier.CONSTANT == modDefn);

			switch (scopeDecl)
			{
			case ScopeBase.VAR_OUTPUT:	outErrkeyVarXTypeT = null;	break;
			case ScopeBase.VAR_SUB:
				// Not allowed to use var with 16-bit-not-output at place types input/inout
				if (ScopeBase.VAR_OUTPUT == scopeDefn)	//lint !e666
					outErrkeyVarXTypeT = null;
				else
					outErrkeyVarXTypeT = subset.ChkWordVarAccessInput();
				break;
			case ScopeBase.VAR:	outErrkeyVarXTypeT = subset.ChkWordVarLocal(bConstModDefn);	break;
			case ScopeBase.VAR_EXTERNAL:
			case ScopeBase.VAR_GLOBAL:
			case ScopeBase.VAR_GLOBAL_OUTSIGN:
				// A global reached through a VAR_EXTERNAL definition passes. Otherwise I/O-mapped
				// globals tell the I/O rule whether the mapping is IOOUT, so input and output
				// mappings can get different verdicts.
				if (ScopeBase.VAR_EXTERNAL == scopeDefn)
					outErrkeyVarXTypeT = null;
				else
				{
					if (ScopeModifier.IOIN == modDefn || ScopeModifier.IOOUT == modDefn)	//lint !e777
						outErrkeyVarXTypeT = subset.ChkWordVarGlobalAtIO(ScopeModifier.IOOUT == modDefn);
					else
						outErrkeyVarXTypeT = subset.ChkWordVarGlobalNonIO(bConstModDefn);
				}
				break;
			case ScopeBase.VAR_INPUT:	outErrkeyVarXTypeT = subset.ChkWordVarOwnInput();	break;
			case ScopeBase.VAR_STATIC:
			case ScopeBase.VAR_IN_OUT:	outErrkeyVarXTypeT = subset.ChkWordVarForbiddenScope;	break;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		private static void MyByteDwordAllowsVar(SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
		{
			bool bIOModDefn = (ScopeModifier.IOIN == modDefn || ScopeModifier.IOOUT == modDefn);	//lint !e777

			// BYTE and DWORD checks split only on sub versus non-sub; the non-sub rule is told
			// whether the definition is I/O-mapped (IOIN or IOOUT).
			if (ScopeBase.VAR_SUB == scopeDecl)
			{
				outErrkeyVarXTypeT = subset.ChkByteDwordVarAccessSub();
				return;
			}

			outErrkeyVarXTypeT = subset.ChkByteDwordVarNonsubDecl(bIOModDefn);
			//lint –esym(834, eclipse.32, eclipse_32)
		}

	}	// Plcopen
}	// VarAndTypeRestrictions

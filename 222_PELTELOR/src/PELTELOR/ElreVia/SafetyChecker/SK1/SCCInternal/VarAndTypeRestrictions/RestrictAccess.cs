/*
 * Classifies read and write access to a variable from two scopes: the scope where the name is
 * declared (PDecl) and the scope where its element is defined (PDefn). Every verdict is an Access
 * value (OkOptional, WRequired or EForbidden) plus an error key, and the key is null whenever no
 * diagnostic applies. AssignableByScope builds three partial verdicts, one from the base scope and
 * one from each modifier, and merges them with a fixed precedence. It relies on
 * InputAssignableByDefnScope for call input pins and on the private base-scope and modifier
 * helpers otherwise.
 */
using System;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class RestrictAccess
	{
		/// <summary>
		/// Only sub elements (VAR_SUB declarations) can miss. An input, output or in-out element
		/// counts as missing only when its definition is SYSONLY and the level is Basic or
		/// Extended. Any other definition scope always counts as missing, and non-sub declarations
		/// never do. A null scope throws.
		/// </summary>
		internal static bool SubMissesVisibleElement(IScopeProvider scope, SafetyCodeLevel level)
		{
			if (null == scope)
				throw new ArgumentNullException("scope");
			if (ScopeBase.VAR_SUB == scope.PDecl.BaseScope)
			{
				switch (scope.PDefn.BaseScope)
				{
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_OUTPUT:
				case ScopeBase.VAR_IN_OUT:
					return (ScopeModifier.SYSONLY == scope.PDefn.Modifier && (SafetyCodeLevel.Basic == level || SafetyCodeLevel.Extended == level));
				default:
					return true;
				}
			}
			return false;
		}

		internal static bool ScopeAllowsAssignTwoPlaces(FullScope scope, out string errkeyVarX)
		{
			// The error key is set even when the result is true; only an IOOUT definition modifier
			// makes the result false, so callers must test the return value rather than the key.
			errkeyVarX = "I12_iso_MappedOutputXAssignedTwoPlaces";
			return (ScopeModifier.IOOUT != scope.Modifier);	//lint !e641
		}

		internal static Access ReadableByScope(ReadType readtype, IScopeProvider scope, out string errkeyElemXOfY)
		{
			if (null == scope)
				throw new ArgumentNullException("scope");

			// Reading a call output pin is allowed only for an element defined as VAR_OUTPUT that
			// is not itself declared VAR_OUTPUT. The pin error key is returned in both outcomes.
			if (ReadType.CallOutPin == readtype)
			{
				errkeyElemXOfY = "I67a_L54_L59_LMMXIsNoOutputOfY";
				if (ScopeBase.VAR_OUTPUT == scope.PDefn.BaseScope && ScopeBase.VAR_OUTPUT != scope.PDecl.BaseScope)
					return Access.OkOptional;
				else
					return Access.EForbidden;
			}

			errkeyElemXOfY = null;

			switch (scope.PDecl.BaseScope)
			{
			case ScopeBase.VAR_INPUT:	return Access.WRequired;
			case ScopeBase.VAR_OUTPUT:	return Access.OkOptional;
			// In-out parameters cannot be read here, and sub elements are readable only when they
			// are defined as outputs.
			case ScopeBase.VAR_IN_OUT:	errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";	return Access.EForbidden;
			case ScopeBase.VAR_SUB:
				switch (scope.PDefn.BaseScope)
				{
				case ScopeBase.VAR_INPUT:	errkeyElemXOfY = "L54_iec_InputXAccessOutsideCallOfY";	return Access.EForbidden;
				case ScopeBase.VAR_OUTPUT:	return Access.OkOptional;
				case ScopeBase.VAR_IN_OUT:	errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";	return Access.EForbidden;
				default:	errkeyElemXOfY = "I67a_L54_L59_LMMXIsNoOutputOfY";	return Access.EForbidden;
				}
			case ScopeBase.VAR_EXTERNAL:
				// An external whose definition is IOOUT returns OkOptional; every other external
				// returns WRequired.
				if (ScopeModifier.IOOUT == scope.PDefn.Modifier)
					return Access.OkOptional;
				else
					return Access.WRequired;
			case ScopeBase.VAR_STATIC:
			case ScopeBase.VAR:
			case ScopeBase.VAR_GLOBAL:
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	return Access.WRequired;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		internal static Access NormalAssignableByScope(SafetyCodeLevel level, IScopeProvider scope, out string errkeyElemXOfY)
		{
			return AssignableByScope(AssignType.ToNormalTarget, level, scope, out errkeyElemXOfY);
		}

		/// <summary>
		/// Call input pins are judged by the definition scope alone; every other assign type goes
		/// through the declaration and definition base scopes. Both modifiers are always evaluated,
		/// and all three verdicts are computed before any is inspected. A null scope throws.
		/// </summary>
		internal static Access AssignableByScope(AssignType assigntype, SafetyCodeLevel level, IScopeProvider scope, out string errkeyElemXOfY)
		{
			if (null == scope)
				throw new ArgumentNullException("scope");

			string errDeclBase, errDeclMod, errDefnMod;
			Access accssDeclBase = AssignType.CallInPin == assigntype
				? InputAssignableByDefnScope(level, scope.PDefn.BaseScope, out errDeclBase)
				: MyNormalAssignableByBaseScope(scope.PDecl.BaseScope, scope.PDefn.BaseScope, out errDeclBase);
			Access accssDeclMod = MyWriteableByDeclOrDefnModifier(level, scope.PDecl.Modifier, out errDeclMod);
			Access accssDefnMod = MyWriteableByDeclOrDefnModifier(level, scope.PDefn.Modifier, out errDefnMod);

			// Precedence: a forbidden base scope wins, then a forbidden definition modifier, then
			// a forbidden declaration modifier. Each returns its own key.
			if (Access.EForbidden == accssDeclBase)
			{
				errkeyElemXOfY = errDeclBase;
				return Access.EForbidden;
			}
			if (Access.EForbidden == accssDefnMod)
			{
				errkeyElemXOfY = errDefnMod;
				return Access.EForbidden;
			}
			if (Access.EForbidden == accssDeclMod)
			{
				errkeyElemXOfY = errDeclMod;
				return Access.EForbidden;
			}

			if (Access.WRequired == accssDeclBase)
			{
				errkeyElemXOfY = errDeclBase;
				return Access.WRequired;
			}
			// A WRequired from a modifier (only IOOUT produces one) is accepted only when the base
			// scope was forbidden or itself WRequired. For example, a VAR_OUTPUT declaration with
			// an IOOUT definition returns WRequired with the base scope's null key, and the
			// modifier's key is dropped. IOOUT on a call input pin to VAR_INPUT reaches this
			// throw.
			if (Access.WRequired == accssDefnMod || Access.WRequired == accssDeclMod)
			{
				throw new InternalLogicErrorException();
			}

			errkeyElemXOfY = null;
			return Access.OkOptional;
		}

		internal static Access InputAssignableByDefnScope(SafetyCodeLevel level, ScopeBase scopeDefn, out string errkeyElemXOfY)
		{
			errkeyElemXOfY = null;
			switch (scopeDefn)
			{
			case ScopeBase.VAR_INPUT:	return Access.OkOptional;
			// In-out targets of a call input pin return WRequired at the Implicit level and are
			// forbidden at every other level.
			case ScopeBase.VAR_IN_OUT:	if (SafetyCodeLevel.Implicit == level) return Access.WRequired; else return Access.EForbidden;
			case ScopeBase.VAR_STATIC:
			case ScopeBase.VAR_EXTERNAL:
			case ScopeBase.VAR:
			case ScopeBase.VAR_OUTPUT:
			case ScopeBase.VAR_SUB:
			case ScopeBase.VAR_GLOBAL:
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	errkeyElemXOfY = "I66a_L59_LMMXIsNoInputOfY";	return Access.EForbidden;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		private static Access MyNormalAssignableByBaseScope(ScopeBase scopeDecl, ScopeBase scopeDefn, out string errkeyElemXOfY)
		{
			errkeyElemXOfY = null;
			switch (scopeDecl)
			{
			case ScopeBase.VAR_INPUT:	errkeyElemXOfY = "I71_I72_I73b_LMMXIsNoLValue";	return Access.EForbidden;
			case ScopeBase.VAR_OUTPUT:	return Access.WRequired;
			case ScopeBase.VAR_IN_OUT:	errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";	return Access.EForbidden;
			// Sub elements are never assignable outside a call; the key tells input and in-out
			// elements apart from the rest.
			case ScopeBase.VAR_SUB:
				switch (scopeDefn)
				{
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_IN_OUT:	errkeyElemXOfY = "I73a_iec_FbinstInputOutsideOfCall_LMMXIsNoLValue";	return Access.EForbidden;
				default:	errkeyElemXOfY = "I71_I72_I73b_LMMXIsNoLValue";	return Access.EForbidden;
				}
			case ScopeBase.VAR_STATIC:
			case ScopeBase.VAR_EXTERNAL:
			case ScopeBase.VAR:
			case ScopeBase.VAR_GLOBAL:
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	return Access.WRequired;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		private static Access MyWriteableByDeclOrDefnModifier(SafetyCodeLevel level, ScopeModifier modToWrite, out string errkeyVarX)
		{
			errkeyVarX = null;
			switch (modToWrite)
			{
			case ScopeModifier.CONSTANT:	errkeyVarX = "I71_I72_I73b_LMMXIsNoLValue";	return Access.EForbidden;
			// IOIN is writable only at the Implicit level, yet the error key is set in both
			// outcomes; AssignableByScope reads it only when the verdict is EForbidden.
			case ScopeModifier.IOIN:	errkeyVarX = "I71_I72_I73b_LMMXIsNoLValue";	return (SafetyCodeLevel.Implicit == level ? Access.OkOptional : Access.EForbidden);
			case ScopeModifier.NORMAL:	//lint –fallthrough
			case ScopeModifier.IOAPI:	//lint –fallthrough
			case ScopeModifier.SYSONLY:	return Access.OkOptional;
			case ScopeModifier.IOOUT:	errkeyVarX = "I13WU_UnusedVar_IooutXMappedNotWritten";	return Access.WRequired;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}
	}	// RestrictAccess
}	// VarAndTypeRestrictions

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class RestrictInit
	{
		internal static bool ScopeAllowsInit(ScopeBase scopeDecl, ScopeBase scopeDefn, out string errkeyVarX, out Encode encErr)
		{
			// This encoding is only meaningful when a VAR_SUB initialiser is refused, that is an
			// element not defined as an input.
			encErr = Encode.ImplicitDeclLMMStructInitXOnlyInput;
			switch (scopeDecl)
			{
			case ScopeBase.VAR_STATIC:	//lint –fallthrough
			case ScopeBase.VAR:	//lint –fallthrough
			case ScopeBase.VAR_INPUT:	//lint –fallthrough
			case ScopeBase.VAR_OUTPUT:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	errkeyVarX=null;return true;
			// Only an instance input may be given an initial value; the key stays null, so callers
			// must rely on the encoding.
			case ScopeBase.VAR_SUB:	errkeyVarX=null;encErr = Encode.ImplicitDeclLMMStructInitXOnlyInput; return (ScopeBase.VAR_INPUT == scopeDefn);	//lint !e666
			case ScopeBase.VAR_IN_OUT:	errkeyVarX = "V62b_NoInitialForInOutX";	return false;
			case ScopeBase.VAR_EXTERNAL:	errkeyVarX = "V62a_iec_LMMNoInitialForExternalX";	return false;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		/// <summary>
		/// The inverse of ScopeAllowsInit: scopes that own storage must carry an initial value,
		/// while externals, in-outs and sub-elements may not.
		/// </summary>
		internal static bool ScopeAllowsNoInit(FullScope scope, out string errkeyVarX)
		{
			errkeyVarX = null;
			switch (scope.BaseScope)
			{
			case ScopeBase.VAR_EXTERNAL:	//lint –fallthrough
			case ScopeBase.VAR_IN_OUT:	//lint –fallthrough
			case ScopeBase.VAR_SUB:	return true;
			case ScopeBase.VAR_STATIC:	//lint –fallthrough
			case ScopeBase.VAR:	//lint –fallthrough
			case ScopeBase.VAR_INPUT:	//lint –fallthrough
			case ScopeBase.VAR_OUTPUT:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	errkeyVarX = "V61_I14_NoInitialValueForX"; return false;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}
	}	// RestrictInit
}	// VarAndTypeRestrictions

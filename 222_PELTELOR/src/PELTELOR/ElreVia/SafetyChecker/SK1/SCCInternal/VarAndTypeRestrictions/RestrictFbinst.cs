/*
 * Holds the rules for placing object and function block instances. MayInstantiateObjectInObject
 * decides which object type may be instantiated inside which context. MayInstantiateAs checks
 * which scope and modifier may hold an FB instance, and also reports whether the declaration is
 * external or local. UsageAllowsFbinstInAndAs consumes those two flags to apply the type's usage
 * class, so MayInstantiateAs must run first to supply them. The remaining predicates read a type's
 * usage or an element's scopes to say how instances must be called.
 */
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class RestrictFbinst
	{
		/// <summary>
		/// A Task context accepts only Program types. In every other context only FunctionBlock
		/// types are accepted, and stWhat names the kind of object that was wrongly used as an FB
		/// type.
		/// </summary>
		internal static bool MayInstantiateObjectInObject(SafetyObjectType otypeContext, SafetyObjectType otypeType, out string errkeyObjXWhatY, out string stWhat)	//lint !e777
		{
			errkeyObjXWhatY = stWhat = null;
			if (SafetyObjectType.Task == otypeContext)
			{
				if (SafetyObjectType.Program != otypeType)
				{
					errkeyObjXWhatY = "A45_TaskCallsNonProgramX";
					return false;
				}
				return true;
			}
			// This key stays set even when a FunctionBlock returns true, so only the return value
			// signals success.
			errkeyObjXWhatY = "L23_I01_YXUsedAsFbType";
			//lint –fallthrough
			switch (otypeType)
			{
			case SafetyObjectType.App:	stWhat = Diagnosis.Phrases._application_;	break;
			case SafetyObjectType.Task:	stWhat = Diagnosis.Phrases._task_;	break;
			case SafetyObjectType.Config:	stWhat = Diagnosis.Phrases._protocolConfig_;	break;
			case SafetyObjectType.Mapping:	stWhat = Diagnosis.Phrases._logicalDevice_;	break;
			case SafetyObjectType.GVL:	stWhat = Diagnosis.Phrases._GVL_;	break;
			case SafetyObjectType.Program:	stWhat = Diagnosis.Phrases._Program;	break;
			case SafetyObjectType.FunctionBlock:	return true;
			default:	throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
			return false;
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		/// <summary>
		/// A null provider yields false; otherwise the result is true only when the type's usage is
		/// IoapiOnly.
		/// </summary>
		internal static bool UserMustCallInstancesOnceOrNone(AbstractObjectProvider oproInstType)
		{
			bool bResult = (null != oproInstType
				&& SafetyUseage.IoapiOnly == oproInstType.PObject.ObjectMetaInfo.Useage);
			return bResult;
		}

		/// <summary>
		/// True when three conditions hold: the element may be read as a call output pin (defined
		/// as VAR_OUTPUT, not declared VAR_OUTPUT), it has an aggregate reference, and that
		/// aggregate's definition modifier is not IOAPI.
		/// </summary>
		internal static bool ReadRequiresCallItsAggregate(DeclarationAttributes attr)
		{
			string errKeyTmp;
			bool bResult = (Access.EForbidden != RestrictAccess.ReadableByScope(ReadType.CallOutPin, attr, out errKeyTmp)	//lint !e641
				&& null != attr.VarSubAggregateRef
				&& ScopeModifier.IOAPI != attr.VarSubAggregateRef.PDefn.Modifier	//lint !e641
				);
			return bResult;
		}

		/// <summary>
		/// Input, output and sub scopes reject an FB instance outright. Static and local scopes set
		/// bDeclLocal, external sets bDeclExternal, and in-out or global scopes set neither flag.
		/// Every scope that gets past the switch is then judged by its modifier, which overwrites
		/// the key.
		/// </summary>
		internal static bool MayInstantiateAs(FullScope scopeVar, out string errkeyScopeXVarYTypeZ, out bool bDeclExternal, out bool bDeclLocal)
		{
			errkeyScopeXVarYTypeZ = null;
			bDeclExternal = bDeclLocal = false;
			switch (scopeVar.BaseScope)
			{
			case ScopeBase.VAR_INPUT:	//lint –fallthrough
			case ScopeBase.VAR_OUTPUT:	//lint –fallthrough
			case ScopeBase.VAR_SUB:	errkeyScopeXVarYTypeZ = "V42_V43_ScopeXFBInstYNotAllowed";	return false;
			case ScopeBase.VAR_STATIC:	//lint –fallthrough
			case ScopeBase.VAR:	bDeclLocal = true;	break;
			case ScopeBase.VAR_IN_OUT:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL:	//lint –fallthrough
			case ScopeBase.VAR_GLOBAL_OUTSIGN:	//lint –fallthrough
			break;
			case ScopeBase.VAR_EXTERNAL:	bDeclExternal = true;	break;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			return MyModifierAllowsAnyFbinst(scopeVar.Modifier, out errkeyScopeXVarYTypeZ);
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		private static bool MyModifierAllowsAnyFbinst(ScopeModifier mod, out string errkeyScopeXVarY)
		{
			errkeyScopeXVarY = null;
			switch (mod)
			{
			// Constant and I/O-mapped (IOIN, IOOUT) variables cannot hold an FB instance.
			case ScopeModifier.CONSTANT:	errkeyScopeXVarY = "V42_V43_ScopeXFBInstYNotAllowed";	return false;
			case ScopeModifier.IOIN:	//lint –fallthrough
			case ScopeModifier.IOOUT:	errkeyScopeXVarY = "V42_V43_ScopeXFBInstYNotAllowed";	return false;
			case ScopeModifier.NORMAL:	//lint –fallthrough
			case ScopeModifier.IOAPI:	//lint –fallthrough
			case ScopeModifier.SYSONLY:	return true;
			default:	throw new InternalLogicErrorException(CodesClass.Scopes);
			}
			//lint –esym(834, eclipse.32, eclipse_32)
		}

		/// <summary>
		/// NoCall types are always rejected with encErr, and Unlimited types are always accepted. A
		/// Callonce type is allowed only as a local inside a Callonce context. An IoapiOnly type is
		/// allowed as an external anywhere; otherwise it is allowed only when the context is
		/// IoapiOnly and the declaration modifier is IOAPI. encErr always returns the same code.
		/// </summary>
		internal static bool UsageAllowsFbinstInAndAs(SafetyUseage usageContext, bool bDeclExternal, bool bDeclLocal, ScopeModifier modDecl, SafetyUseage usageType, out string errkeyObjX, out Encode encErr)
		{
			errkeyObjX = null;
			encErr = Encode.UnproduceableInternalFlagsCombination;
			switch (usageType)
			{
			case SafetyUseage.NoCall:	encErr=Encode.UnproduceableInternalFlagsCombination;	return false;
			case SafetyUseage.Unlimited:	return true;
			case SafetyUseage.Callonce:	if (bDeclLocal) {errkeyObjX="V45b_plcopen_CallonceFbXOnlyInCallonceContext"; return (SafetyUseage.Callonce == usageContext);	}
                                           //lint –fallthrough
				else {errkeyObjX="V45a_plcopen_CallonceFbXOnlyAsVar"; return false;}
			case SafetyUseage.IoapiOnly:	if (bDeclExternal){return true;	}
				errkeyObjX="V44_s3s_TypeXOnlyVarExternal"; //lint –esym(438, c) -fallthrough
                return (SafetyUseage.IoapiOnly == usageContext	&& ScopeModifier.IOAPI == modDecl);	//lint !e641
			default:	throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
			//lint –esym(834, errkeyObjX) //lint –esym(834, eclipse_32)
		}
	}	// RestrictFbinst
}	// VarAndTypeRestrictions

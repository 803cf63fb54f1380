/*
 * Decides whether a base scope may be declared in a given object type and at a given code level.
 * IsBaseScopeAllowed combines the object rule and the level rule with &&, so the level rule runs
 * only when the object rule passes. The out values come from whichever rule ran last. VAR_STATIC
 * and VAR_GLOBAL_OUTSIGN fail with a null key, other refusals carry the V10b_… key, and encErr is
 * always UnproduceableUserScopeV19.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{

  [ConditionalActivateMessages("AP.Safety")]
  internal static class RestrictScopes
  {
    #region Module interface

    internal static bool IsBaseScopeAllowed(ScopeBase bs, SafetyObjectType otype, SafetyCodeLevel levelDeclcontext,
      out string errkeyScopeX, out Encode encErr)
    {
      // Example: VAR_IN_OUT in a FunctionBlock at Basic passes the object rule. The level rule
      // then refuses it and overwrites the outputs, so the method returns false with the key set.
      bool b = MyScopeAllowedByObject(bs, otype, out errkeyScopeX, out encErr) &&
               MyScopeAllowedByLevel(bs, levelDeclcontext, out errkeyScopeX, out encErr);
      return b;
    }
    #endregion

    #region Internal logic


    /// <summary>
    /// Other object types throw, but only for scopes that call this helper, so VAR_INPUT in an App
    /// simply returns false.
    /// </summary>
    private static bool MyIsImplicitCode(SafetyObjectType otype)
    {
      switch (otype)
      {
        case SafetyObjectType.Task:
        case SafetyObjectType.App:
        case SafetyObjectType.Mapping:
        case SafetyObjectType.Config: return true;
        case SafetyObjectType.GVL:
        case SafetyObjectType.Program:
        case SafetyObjectType.FunctionBlock: return false;
        default: throw new InternalLogicErrorException(CodesClass.ObjectProperties);
      }
    }

    private static bool MyScopeAllowedByObject(ScopeBase bs, SafetyObjectType otype,
      out string errkeyScopeX, out Encode encErr)
    {
      errkeyScopeX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
      encErr = Encode.UnproduceableUserScopeV19;
      switch (bs)
      {
        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
        // Input, output and in-out scopes are allowed only in function blocks; plain VAR is
        // allowed in programs and function blocks.
        case ScopeBase.VAR_IN_OUT: return otype == SafetyObjectType.FunctionBlock;

        case ScopeBase.VAR: return otype == SafetyObjectType.Program || otype == SafetyObjectType.FunctionBlock;

        // A Program matches before MyIsImplicitCode runs. A FunctionBlock reaches the helper and
        // is refused.
        case ScopeBase.VAR_EXTERNAL: return otype == SafetyObjectType.Program || MyIsImplicitCode(otype);
        case ScopeBase.VAR_GLOBAL: return otype == SafetyObjectType.GVL || MyIsImplicitCode(otype);

        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          // Clearing the key makes this refusal the null-key kind, which callers tell apart from
          // the V10b_… refusal.
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return MyIsImplicitCode(otype);

        case ScopeBase.VAR_STATIC:
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return MyIsImplicitCode(otype);

        case ScopeBase.VAR_SUB: return true;
        default: throw new InternalLogicErrorException(CodesClass.Scopes);
      }
    }


    /// <summary>
    /// Only VAR_IN_OUT, VAR_STATIC and VAR_GLOBAL_OUTSIGN depend on the level. In-out is refused at
    /// Basic and Extended; the other two are allowed only at Implicit, so External refuses them.
    /// The level value itself is never validated here.
    /// </summary>
    private static bool MyScopeAllowedByLevel(ScopeBase basescope, SafetyCodeLevel level,
      out string errkeyScopeX, out Encode encErr)
    {
      errkeyScopeX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
      encErr = Encode.UnproduceableUserScopeV19;
      switch (basescope)
      {
        case ScopeBase.VAR_IN_OUT:
          return level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended;

        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          errkeyScopeX = null;
          encErr = Encode.UnproduceableUserScopeV19;
          return level == SafetyCodeLevel.Implicit;

        case ScopeBase.VAR_EXTERNAL:
        case ScopeBase.VAR:
        case ScopeBase.VAR_INPUT: 
        case ScopeBase.VAR_OUTPUT: 
        case ScopeBase.VAR_SUB: 
        case ScopeBase.VAR_GLOBAL: return true;
        default:
          throw new InternalLogicErrorException(CodesClass.Scopes);
      }
    }
    #endregion

  }
}

/*
 * Decides whether a scope modifier may be used with a base scope at a code level.
 * IsScopeModifierAllowed applies the level rule first and the scope rule second, stopping at the
 * first failure. The outputs show which rule failed: a non-null key means the level rejected the
 * modifier, while false with a null key means the base scope did. Many unlisted enum values raise
 * InternalLogicErrorException instead of returning false.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{

  [ConditionalActivateMessages("AP.Safety")]
  internal static class RestrictModifiers
  {

    #region Module interface

    internal static bool IsScopeModifierAllowed(ScopeBase bc, ScopeModifier mod, SafetyCodeLevel level,
      out string errkeyModXScopeY, out Encode encErr)
    {
      // Both outputs are set up front because the level check can return before the scope check
      // ever writes encErr. After a level failure, encErr keeps this default.
      errkeyModXScopeY = null;

      encErr = Encode.UnproduceableScopeCombinationV21xV22xV25xV27;
      // Example: VAR_INPUT with CONSTANT at Basic passes here, since CONSTANT is fine at every
      // level. It then fails the scope rule and returns false with a null key.
      if (!MyLevelAllowsModifier(mod, level, out errkeyModXScopeY)) { return false; }
      if (!MyScopeAllowsModifier(bc, mod, out encErr)) { return false; }
      return true;
    }

    #endregion

    #region Internal logic

    /// <summary>
    /// encErr gets the same value on every path, so only the boolean carries information.
    /// VAR_GLOBAL and VAR_GLOBAL_OUTSIGN throw on an unlisted modifier, while VAR_EXTERNAL,
    /// VAR_INPUT, VAR_OUTPUT, VAR_STATIC and VAR just return false.
    /// </summary>
    private static bool MyScopeAllowsModifier(ScopeBase basescope, ScopeModifier mod, out Encode encErr)
    {
      encErr = Encode.UnproduceableScopeCombinationV21xV22xV25xV27;
      switch (basescope)
      {

        case ScopeBase.VAR_GLOBAL:
        case ScopeBase.VAR_GLOBAL_OUTSIGN:
          switch (mod)
          {
            case ScopeModifier.NORMAL: return true;
            case ScopeModifier.CONSTANT: return true;
            case ScopeModifier.IOIN: return true;
            case ScopeModifier.IOOUT: return true;
            case ScopeModifier.IOAPI: return true;
            case ScopeModifier.SYSONLY: return true;
            default: throw new InternalLogicErrorException(CodesClass.Scopes);
          }

        case ScopeBase.VAR_EXTERNAL:
          switch (mod)
          {
            case ScopeModifier.NORMAL: return true;
            case ScopeModifier.CONSTANT: return true;
            case ScopeModifier.SYSONLY: return true;

            case ScopeModifier.IOIN: return false;
            case ScopeModifier.IOOUT: return false;
            case ScopeModifier.IOAPI: return false;
            default: return false;
          }

        // VAR_IN_OUT accepts only SYSONLY, and the level rule allows SYSONLY only at Implicit or
        // External. So an in-out variable passes overall only at those two levels.
        case ScopeBase.VAR_IN_OUT:
          return mod == ScopeModifier.SYSONLY;

        case ScopeBase.VAR_INPUT:
        case ScopeBase.VAR_OUTPUT:
          switch (mod)
          {
            case ScopeModifier.NORMAL: return true;
            case ScopeModifier.SYSONLY: return true;
            default: return false;
          }

        // VAR_STATIC and VAR accept the IO modifiers but not SYSONLY, which is the reverse of
        // VAR_INPUT and VAR_OUTPUT.
        case ScopeBase.VAR_STATIC:
        case ScopeBase.VAR:
          switch (mod)
          {
            case ScopeModifier.NORMAL: return true;
            case ScopeModifier.CONSTANT: return true;
            case ScopeModifier.IOIN: return true;
            case ScopeModifier.IOOUT: return true;
            case ScopeModifier.IOAPI: return true;
            default: return false;
          }

        // VAR_SUB returns true for any modifier without looking at it, even a value that every
        // other branch would reject or throw on.
        case ScopeBase.VAR_SUB:
          return true;
        default: throw new InternalLogicErrorException(CodesClass.Scopes);
      }
    }


    /// <summary>
    /// Only SYSONLY and the three IO modifiers depend on the level: Basic and Extended reject them
    /// and set the key, while Implicit and External accept them. NORMAL and CONSTANT return true
    /// without reading the level, so an unknown level throws only when paired with a
    /// level-dependent modifier.
    /// </summary>
    private static bool MyLevelAllowsModifier(ScopeModifier mod, SafetyCodeLevel level, out string errkeyModX)
    {
      errkeyModX = null;
      switch (mod)
      {
        case ScopeModifier.SYSONLY:
          switch (level)
          {
            case SafetyCodeLevel.Basic:
            case SafetyCodeLevel.Extended:
              errkeyModX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
              return false;
            case SafetyCodeLevel.Implicit:
            case SafetyCodeLevel.External:
              return true;
            default:
              throw new InternalLogicErrorException(CodesClass.ObjectProperties);
          }

        case ScopeModifier.IOIN:
        case ScopeModifier.IOOUT:
        case ScopeModifier.IOAPI:
          switch (level)
          {
            case SafetyCodeLevel.Basic:
            case SafetyCodeLevel.Extended:
              errkeyModX = "V10b_V11_V12_V13_V17_V25_V27_ScopeXNotAllowedHere";
              return false;
            case SafetyCodeLevel.Implicit:
            case SafetyCodeLevel.External:
              return true;
            default:
              throw new InternalLogicErrorException(CodesClass.ObjectProperties);
          }

        case ScopeModifier.NORMAL:
        case ScopeModifier.CONSTANT:
          return true;

        default: throw new InternalLogicErrorException(CodesClass.Scopes);
      }
    }

    #endregion

  }
}

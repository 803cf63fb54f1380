/*
 * Numeric codes for diagnostics: project-structure problems, warning categories, length problems
 * and encoding errors. Every member has an explicit value, so the order of declaration never
 * affects a number. Changing a value, however, changes its meaning wherever it is stored or
 * compared.
 */
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
  [ConditionalActivateMessages("AP.Safety")]
  internal enum ProjStruct
  {
    /// <summary>
    /// ProjStruct starts at 90 and skips 91. Encode.InputFilterObjectNameL01bc is also 90, but the
    /// two enum types never compare equal without a cast.
    /// </summary>
    NonFBInLibA03 = 90,
    NoAppObjA00a = 92,
    TwoAppObjInBuildA00b = 93,
    TwoTaskInBuildA02b = 94,
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum Warn
  {
    NoEffect = 0,
    NoComment = 1,
    Outcommented = 2,
    UnusedObject = 3,
    UnusedVar = 4,
    UnusedLabel = 5,
    UserLimit = 6
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum LengthProblem
  {
    /// <summary>
    /// LengthProblem skips 4 to 6, so 1 to 3 and 7 to 9 are its only defined values.
    /// </summary>
    ReadPastStream = 1,
    ReadPastObject = 2,
    ReadPastSection = 3,
    IllegalObjectLength = 7,
    IllegalSectionLength = 8,
    IllegalEntryLength = 9
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum Encode
  {
    /*Codes Format 0*/
    ParseIllegalLengths = 0,
    /// <summary>
    /// Encode is grouped by the comments, not by number. ParseSectionUnexpected (9) is declared
    /// before ParseMissesSection (1), and the groups leave gaps such as 50 and 57 to 80.
    /// </summary>
    ParseSectionUnexpected = 9,
    ParseMissesSection = 1,
    ParseSectfmtverForbidsAppendix = 2,
    ParseSectfmtverForbidsNewCode = 3,
    ParseDupIdTableEntry = 8,
    UndefinedStringId = 4,
    UndefinedValueId = 5,
    /*Implicit Code  interpret and decl sections*/
    ImplicitDeclSubvarNameMustBePath = 11,
    ImplicitDeclSubvarNotNestedL55 = 12,
    ImplicitDeclLMMStructInitXOnlyInput = 13,
    ImplicitCodeLMMInOutXNotAssigned = 21,
    ImplicitCodeLMMLValueForVarinout = 22,
    ImplicitCodeLMMInOutParamNotEqual = 23,
    ImplicitAdrUsedAsValue = 24,
    ImplicitCodeSubInitValTypeMismatch = 25,
    /*FBC and MUX checks*/
    FbcallUniquePinsI65 = 40,
    FbcallInputAssignToOtherVars = 41,
    FbcallCalleeNotVar = 42,
    FbcallInvokeWithoutCallBegin = 43,
    FbcallOutputReadFromOtherVars = 44,
    FbcallUnconnectedI34b = 45,
    FbcallNoOutValI68a = 46,
    FbcallNonOutAsVal = 47,
    FbcallAmbigVal = 48,
    FbcallUnterminated = 49,
    MuxInitval = 51,
    MuxStartCase = 52,
    MuxCaseOrder = 53,
    MuxTooFewCasesI42 = 54,
    MuxSizeMismatchLastCase = 55,
    MuxUnterminated = 56,
    /*GENERIC INTERNAL ERRORS*/
    UnproduceableInternalFlagsCombination = 81,
    UnproduceableUserScopeV19 = 82,
    UnproduceableScopeCombinationV21xV22xV25xV27 = 83,
    /*USER CAUSED COMPILER FAILURES*/
    InputFilterObjectNameL01bc = 90,
    /*ADMONITIONS UNCONECTED CODE*/
    PopWithoutPushI35xI41 = 95,
    AutoCorrectExtendNonExtendableOpI42 = 96
  }

}

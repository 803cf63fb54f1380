// Stand-in half of the host's SFC object plug-in (type Flags): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// The implicit control flags of an SFC POU. The value of a member is its index into the flag tables of
    /// FlagDefinition (variable, type, description); MAX marks the end of the first block there.
    /// </summary>
    public enum Flags
    {
        SFCEnableLimit,
        SFCInit,
        SFCReset,
        SFCQuitError,
        SFCPause,
        SFCError,
        SFCTrans,
        SFCErrorStep,
        SFCErrorPOU,
        SFCCurrentStep,
        SFCTip,
        SFCTipMode,
        MAX,
        SFCErrorAnalyzation,
        SFCErrorAnalyzationTable,
        SFCCurrentSteps,
        SFCMetaSteps,
        // The names the options provider lists the flags by, in table order, MAX left out (the two that hang
        // on the analyzation feature are the analyzation flags, the one on the meta steps feature the
        // meta steps flag). Keep them last: a member added after them would take an existing value.
        bAssignCalls = SFCEnableLimit,
        bAssignOutputs = SFCInit,
        bCalcActionTableAlways = SFCReset,
        bCheckActionQualifierStored = SFCQuitError,
        bCheckRetainStepFlag = SFCPause,
        bCheckSFCInclude = SFCError,
        bFormalParaList = SFCTrans,
        bLibraryAttributes = SFCErrorStep,
        bManualUpdate = SFCErrorPOU,
        bOptimize = SFCCurrentStep,
        bPragmaAttributes = SFCTip,
        bUseFlags = SFCTipMode,
        bUsePreviousAssociation = SFCErrorAnalyzation,
        bUseActionAssociation = SFCErrorAnalyzationTable,
        bUseSignalCoverage = SFCCurrentSteps,
        bUseMetaSteps = SFCMetaSteps
    }
}

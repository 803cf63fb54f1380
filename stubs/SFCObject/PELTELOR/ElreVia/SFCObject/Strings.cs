// Stand-in half of the host's SFC object plug-in (type Strings): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The texts of the SFC object plug-in that its pieces in this build look up.</summary>
    internal static class Strings
    {
        public static string LibResolutionBySFC { get { return "Resolved by the SFC plug-in {0}"; } }
        public static string LibResolutionByOEMCustomization { get { return "Resolved by the OEM customization of SFC"; } }
        public static string Flag_Description_EnableLimit { get { return "Enables the time limit check of the steps"; } }
        public static string Flag_Description_Init { get { return "Resets the chart to its initial step"; } }
        public static string Flag_Description_Reset { get { return "Resets the chart and stays in the initial step"; } }
        public static string Flag_Description_QuitError { get { return "Acknowledges a time limit error"; } }
        public static string Flag_Description_Pause { get { return "Pauses the chart"; } }
        public static string Flag_Description_Error { get { return "A step exceeded its time limit"; } }
        public static string Flag_Description_Trans { get { return "A transition switched"; } }
        public static string Flag_Description_ErrorStep { get { return "The step that exceeded its time limit"; } }
        public static string Flag_Description_ErrorPOU { get { return "The POU in which the time limit error occurred"; } }
        public static string Flag_Description_CurrentStep { get { return "The active step"; } }
        public static string Flag_Description_Tip { get { return "Tip mode: steps switch only when allowed"; } }
        public static string Flag_Description_TipMode { get { return "Enables the tip mode"; } }
        public static string Flag_Description_MaxFlags { get { return string.Empty; } }
        public static string Flag_Description_SFCErrorAnalyzation { get { return "The expression of the transition that blocks"; } }
        public static string Flag_Description_SFCErrorAnalyzationTable { get { return "The parts of the blocking transition with their values"; } }
        public static string Flag_Description_CurrentSteps { get { return "The active steps"; } }
        public static string Flag_Description_MetaSteps { get { return "Declares the metadata of the steps (neighbour steps and transitions)"; } }
    }
}

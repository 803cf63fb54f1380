// Missing vendor code (Waa.Utilities), written for this build from its callers (194's start); not the vendor's own file.
namespace Waa.Utilities
{
    /// <summary>The program texts (interfaces and implementations) that new projects of the product get, set at start.</summary>
    public static class ProductInformationInfo
    {
        public static string DefaultPrgInterface { get; set; }
        public static string MainPrgInterface { get; set; }
        public static string MainPrgInterfaceCpuRedundancy { get; set; }
        public static string MainPrgInterfaceCpuRedundancySimulation { get; set; }
        public static string MainPrgImplementation { get; set; }
        public static string XtormMainPrgImplementation { get; set; }
        public static string MainPrgImplementationCpuRedundancy { get; set; }
        public static string XtormMainPrgImplementationCpuRedundancy { get; set; }
        public static string MainPrgImplementationCpuRedundancySimulation { get; set; }
        public static string ProtPrgImplementation { get; set; }
        public static string ProtPrgImplementationCpuRedundancy { get; set; }
        public static string ProtPrgImplementationCpuRedundancySimulation { get; set; }
        public static string SpecialVariablesGvl { get; set; }
        public static string SpecialVariablesGvlCpuRedundancy { get; set; }
        public static string SpecialVariablesPrgInterface { get; set; }
        public static string SpecialVariablesPrgInterfaceCpuRedundancy { get; set; }
        public static string SpecialVariablesPrgImplementation { get; set; }
        public static string SpecialVariablesPrgImplementationCpuRedundancy { get; set; }
    }
}

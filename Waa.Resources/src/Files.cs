// Missing vendor code (Waa.Resources, a resource class not shipped), written for this build from its callers (194): the
// program templates of new projects, in this build's own plain structured text (the vendor's templates are not in the
// repository). Each is a composite format string with as many placeholders as its caller fills.
namespace Waa.Resources
{
    public static class Files
    {
        public static string DefaultPrgInterface => "PROGRAM UserPrg\r\nVAR\r\nEND_VAR\r\n";
        public static string MainPrgInterface => "PROGRAM {0}\r\nVAR\r\n\tisFirstCycle : BOOL := TRUE;\r\nEND_VAR\r\n";
        public static string MainPrgInterfaceCpuRedundancySimulation => "PROGRAM {0}\r\nVAR\r\n\tisFirstCycle : BOOL := TRUE;\r\n\tsimulation : BOOL := TRUE;\r\nEND_VAR\r\n";
        public static string MainPrgImplementation => "IF isFirstCycle THEN\r\n\t{0}();\r\n\tisFirstCycle := FALSE;\r\nELSE\r\n\t{1}();\r\nEND_IF;\r\n";
        public static string XtormMainPrgImplementation => "IF isFirstCycle THEN\r\n\t{0}();\r\n\tisFirstCycle := FALSE;\r\nELSE\r\n\t{1}();\r\n\t{2}();\r\n\t{3}();\r\nEND_IF;\r\n";
        public static string MainPrgImplementationCpuRedundancy => "{0}();\r\n{1}();\r\n{2}();\r\n{3}{4}();\r\n{5}();\r\n";
        public static string XtormMainPrgImplementationCpuRedundancy => "{0}();\r\n{1}();\r\n{2}();\r\n{3}();\r\n{4}();\r\n";
        public static string MainPrgImplementationCpuRedundancySimulation => "{0}();\r\n{1}();\r\n{2}();\r\n{3}();\r\n{4}();\r\n";
        public static string ProtPrgImplementation => "{0}();\r\n";
        public static string ProtPrgImplementationCpuRedundancy => "{0}();\r\n{1}();\r\n";
        public static string ProtPrgImplementationCpuRedundancySimulation => "{0}();\r\n{1}();\r\n";
        public static string SpecialVariablesGvl => "VAR_GLOBAL\r\nEND_VAR\r\n";
        public static string SpecialVariablesGvlCpuRedundancy => "VAR_GLOBAL\r\n\tredundancyActive : BOOL;\r\nEND_VAR\r\n";
        public static string SpecialVariablesPrgInterface => "{0}\r\nPROGRAM {1}\r\nVAR\r\nEND_VAR\r\n";
        public static string SpecialVariablesPrgInterfaceCpuRedundancy => "{0}\r\nPROGRAM {1}\r\nVAR\r\nEND_VAR\r\n";
        public static string SpecialVariablesPrgImplementation => ";\r\n";
        public static string SpecialVariablesPrgImplementationCpuRedundancy => ";\r\n";
    }
}

// Missing file of this part (not shipped), written for this build. The product settings of the program: the stand-in host's profile
// (Profiles/MasterTool Safety.profile) and the OEM values of part 229 are read from these attributes.
using System.Reflection;

[assembly: AssemblyTitle("MasterTool Safety")]
[assembly: AssemblyProduct("MasterToolSafety")]
[assembly: AssemblyCompany("Veltebex")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyVersion("1.0.0.0")]

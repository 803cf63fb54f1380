// Missing file of this part (not shipped), written for this build: the program's identity. The file version's build 300
// marks a release, so the product's profile is "<product name> 1.00" (CodeBase.VersionConverter).
using System.Reflection;

[assembly: AssemblyTitle("MasterTool IEC XE")]
[assembly: AssemblyProduct("MasterTool")]
[assembly: AssemblyCompany("Veltebex")]
[assembly: AssemblyFileVersion("1.0.300.0")]
[assembly: AssemblyVersion("1.0.0.0")]

// Stand-in of the host (IDE core) EDS converter plug-in: the version the host ships, which part 009's patch looks for.
using System.Reflection;

[assembly: AssemblyVersion("4.1.0.0")]

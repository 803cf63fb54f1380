// Written for this build: lets the part's tests reach the robot type loader and the wizard's view model (internal
// classes), since the WPF wizard itself does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("066_PelreLinFenlaRexSolutionPack.Tests")]

// Written for this build: lets the part's tests reach its argument parser (an internal class), since the WPF program
// itself does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("121_AldarioPdfViewerWpfApp.Tests")]

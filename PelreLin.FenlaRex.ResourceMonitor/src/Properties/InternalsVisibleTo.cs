// Written for this build: lets the part's tests reach its memory area classes (internal), since the WPF page that shows them
// does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("062_PelreLinFenlaRexResourceMonitor.Tests")]

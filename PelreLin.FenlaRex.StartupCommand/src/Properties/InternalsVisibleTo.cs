// Written for this build: lets the part's tests reach its command catalogue, checks, generator and templates (internal classes), since
// the WPF dialog that runs them does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("067_PelreLinFenlaRexStartupCommand.Tests")]

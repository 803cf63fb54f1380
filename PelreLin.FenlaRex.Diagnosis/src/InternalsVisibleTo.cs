// Written for this build: lets the part's tests reach the internal classes behind the view (message parsers, database,
// updater, view models), whose page is WPF and does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("050_PelreLinFenlaRexDiagnosis.Tests")]

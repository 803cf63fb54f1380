// Written for this build: lets the part's tests reach the internal classes behind the command (directors, steps, archive
// manager, generators), whose dialog is WPF and does not run under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("060_PelreLinFenlaRexParamBackupResto.Tests")]

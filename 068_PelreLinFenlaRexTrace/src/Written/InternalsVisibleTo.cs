// Written for this build: the part's tests reach its internal classes (utility, CSV writer, watcher registry).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("068_PelreLinFenlaRexTrace.Tests")]

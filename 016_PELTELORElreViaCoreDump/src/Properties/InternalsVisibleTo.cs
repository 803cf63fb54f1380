// Written for this build: lets the part's tests reach the core dump writer and reader (internal classes), since the
// commands that call them are not in the part.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("016_PELTELORElreViaCoreDump.Tests")]
// 147 (memory view) reads the memory areas of a logged-in application with the part's AreaDataLoader.
[assembly: InternalsVisibleTo("147_PELTELORElreViaMemoryView")]
[assembly: InternalsVisibleTo("147_PELTELORElreViaMemoryView.Tests")]

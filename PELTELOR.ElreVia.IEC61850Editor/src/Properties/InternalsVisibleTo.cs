// Written for this build: lets the part's tests reach its internal classes (the GOOSE block import, the code generators).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("170_PELTELOR.Tests")]

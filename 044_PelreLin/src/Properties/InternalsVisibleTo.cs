// Written for this build: lets the part's tests reach internal classes that no command of the part exposes (e.g. the
// device converter's mapping-rule reader, whose rules file is an embedded resource).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("044_PelreLin.Tests")]

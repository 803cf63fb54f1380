// Written for this build: the tests reach 056's internal configuration classes (the config factories, parsers and
// editor configuration behind the WPF editors, which don't load under Mono).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("056_PelreLinFenlaRex.Tests")]

// Written for this build: the tests of part 058 reach the connector context the connector editor gives its pages (an
// internal class of the part's SDK copy) and the part's internal helpers.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("058_PelreLinFenlaRex.Tests")]

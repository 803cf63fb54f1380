// Written for this build: 269 builds the test drivers' shared report helper once; 257 (the older report driver) calls it,
// and the part's tests read its models and helper.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("257_PELTELOR")]
[assembly: InternalsVisibleTo("269_PELTELOR.Tests")]

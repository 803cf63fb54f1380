// Written for this build: the part's tests check the configuration rules (internal classes) directly.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("026_PELTELOR.Tests")]

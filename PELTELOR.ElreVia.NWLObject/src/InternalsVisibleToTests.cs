// Written for this build: lets the part's test assembly reach the internal classes of this plug-in (the PLCopen XML
// import and export visitors of part 123, which no class of the program creates).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("202_PELTELOR.Tests")]

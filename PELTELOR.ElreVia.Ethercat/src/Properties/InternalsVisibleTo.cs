// Written for this build: the tests of part 023 reach the plug-in's internal members behind its pages (the pages' own
// methods, the editors' pages, the XML helper's readers).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("023_PELTELOR.Tests")]

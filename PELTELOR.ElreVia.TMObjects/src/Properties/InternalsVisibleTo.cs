// Written for this build: lets the part's test project reach the test cases the guarded driver hands its verbs to.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("266_PELTELOR.Tests")]

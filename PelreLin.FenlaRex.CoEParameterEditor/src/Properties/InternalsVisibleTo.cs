// Written for this build: the part's tests reach its internal classes (the online service, the editor page's view
// model, the startup parameter model) as the program's other parts of the part do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("038_PelreLinFenlaRexCoEParameterEdit.Tests")]

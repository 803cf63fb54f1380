// Written for this build: lets the part's tests reach the print engine's internal classes (settings, documents, dialogs).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("183_PELTELORElreViaPrintEngine.Tests")]

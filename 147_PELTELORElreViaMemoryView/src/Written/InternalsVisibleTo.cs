// Written for this build: lets the part's tests reach the memory view model (an internal class, as the view that holds it).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("147_PELTELORElreViaMemoryView.Tests")]

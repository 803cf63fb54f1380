using System.Runtime.CompilerServices;

// The part's only class is an internal base of script objects; its test derives from it.
[assembly: InternalsVisibleTo("235_PELTELORElreViaScriptDriverSymbo.Tests")]

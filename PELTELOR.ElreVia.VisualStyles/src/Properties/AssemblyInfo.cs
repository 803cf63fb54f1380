// Written for this build: the part's tests fill localization tables through the part's internal members, as the
// style loader (not shipped) would.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("283_PELTELORElreViaVisualStyles.Tests")]

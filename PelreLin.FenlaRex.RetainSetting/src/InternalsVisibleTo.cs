// Written for this build: the part's tests reach the page's view model (internal constructor, IsSupported), as the page does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("063_PelreLinFenlaRexRetainSetting.Tests")]

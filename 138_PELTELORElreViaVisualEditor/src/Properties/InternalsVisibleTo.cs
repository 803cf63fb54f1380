// Written for this build: the part's tests create the browser online mode (internal) as the visual editor would.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("138_PELTELORElreViaVisualEditor.Tests")]

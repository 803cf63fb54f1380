// Written for this build: the part's test project reaches its internal classes (the commissioning manager, the data models).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("039_PelreLinFenlaRexCommission.Tests")]

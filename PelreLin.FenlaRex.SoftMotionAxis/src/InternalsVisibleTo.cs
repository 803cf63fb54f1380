// Written for this build: the part's tests reach its internal rule reader (the validators' configuration matcher).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("065_PelreLinFenlaRexSoftMotionAxis.Tests")]

// Written for this build: the part's tests reach its internal view models, parsers and validators (the WPF views that
// hold them don't run under Mono).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("046_PelreLinFenlaRexDeviceEditorASMo.Tests")]

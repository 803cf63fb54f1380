// Written for this build: the runtime patch of the input assistant (part 277) works on the text search's rows
// (TextSearchItemNode), which the part keeps internal; its assembly may see them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("277_PelreLinFenlaRexHarmonyExtension")]

// Written for this build: 011 and 174 are the two halves of the ARM code generator (one namespace, two assemblies
// here); 174's generator uses 011's target settings, string entry kinds and host access, which this lets it see.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("174_PELTELOR")]

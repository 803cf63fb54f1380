// Missing code of part 146/180 (library manager object), written for this build: the library manager editor (part 141)
// uses the plug-in's internal classes (version kinds, extended item attributes, helpers), as it did beside it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("141_PELTELORElreViaLibManEditor")]

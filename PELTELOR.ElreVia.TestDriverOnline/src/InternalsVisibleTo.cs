// Written for this build: the part's tests reach its internal factory of the message service (GenericMessageService.Create).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("253_PELTELORElreViaTestDriverOnline.Tests")]

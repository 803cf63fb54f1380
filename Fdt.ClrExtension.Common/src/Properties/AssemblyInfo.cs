// Build glue of part 134 (compiled into 134_FdtClrExtensionCommon): its test project reaches the internal proxies.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("134_FdtClrExtensionCommon.Tests")]

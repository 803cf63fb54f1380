// Written for this build: the part's tests read its models and rules (internal).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("259_PELTELOR.Tests")]

// Written for this build: the tests check the executors' rules directly (the runner refuses to run without an activator).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("261_PELTELOR.Tests")]

// Written for this build: the tool prints its description and copyright first; the build generates no assembly info.
using System.Reflection;

[assembly: AssemblyTitle("RepToolVisu")]
[assembly: AssemblyDescription("Visual element repository tool")]
[assembly: AssemblyCopyright("Copyright (c) the ElreVia project")]

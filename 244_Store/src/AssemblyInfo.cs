using System.Reflection;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;

#region Assembly only attributes

#endregion

#region Assembly attributes on AssemblyInfo.cs
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyDescription("ELREVIA Store", "EN", "")]
[assembly: AssemblyProduct("ELREVIA", "EN", "")]
[assembly: AssemblyTitle("Store plugin for ELREVIA", "EN", "")]

#endregion

[assembly: AssemblyVersion("3.5.18.50")]

// Written for this build: lets the part's tests reach internal classes that the part's commands use behind their dialogs
// (the variable archive files, the array comment element rule, the PLC ID processes), which cannot be shown under Mono.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("034_PelreLinFenlaRexAXDeviceConfig.Tests")]

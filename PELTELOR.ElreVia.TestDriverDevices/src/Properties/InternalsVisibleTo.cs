// Written for this build: the device-object driver (261) uses this part's build of the drivers' shared folder
// (TestDriverShared.DeviceObject) and its gateway parameter classes and login credential helper; the tests check the
// internal rules.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("261_PELTELOR")]
[assembly: InternalsVisibleTo("247_PELTELORElreVia.Tests")]
[assembly: InternalsVisibleTo("261_PELTELOR.Tests")]

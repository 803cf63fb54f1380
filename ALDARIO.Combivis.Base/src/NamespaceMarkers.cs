// Written for this build: namespaces of the ALDARIO family that 091's using lines name and whose types it does not use (markers only).
namespace ALDARIO.Combivis.Base.Communication.CommDeviceFinder { }
namespace ALDARIO.Combivis.Base.ParameterList.Compare.Display { }
namespace ALDARIO.Combivis.Base.ParameterList.Entries { }
namespace ALDARIO.Combivis.Base.ParameterList.ImExport.Formatter { }
namespace ALDARIO.Combivis.Base.ParameterList.Objects { }
namespace ALDARIO.Combivis.Utilities.XmlDefinitions { }
namespace ALDARIO.ParameterModel.ViewModel.Device { }
namespace ALDARIOParameterModelInterfaces { }

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Persistence;
using PELTELOR.ElreVia.Core.Error;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
}

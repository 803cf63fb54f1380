// Stand-in of the host (IDE core) type DeviceRepositoryModules: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// Members of the device repository as 247 and 261 call them (extension members: IDeviceRepository has implementers
    /// in the repository without them; in the root namespace, so that every caller below it sees them). The program's
    /// repository (part 176) has them as public methods of its own; they are called on it, and a repository without them
    /// makes a plain module identification and knows no families or categories.
    /// </summary>
    public static class DeviceRepositoryModules
    {
        sealed class ModuleIdentification : IModuleIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }

            public string ModuleId { get; set; }
        }

        static object CallOwn(object repository, string stMethod, params object[] args)
        {
            Type[] types = Array.ConvertAll(args, a => a.GetType());
            MethodInfo method = repository.GetType().GetMethod(stMethod, BindingFlags.Public | BindingFlags.Instance, null, types, null);
            return method == null ? null : method.Invoke(repository, args);
        }

        extension(IDeviceRepository repository)
        {
            public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
            {
                var own = CallOwn(repository, "CreateModuleIdentification", nType, stId, stVersion, stModuleId) as IModuleIdentification;
                return own ?? new ModuleIdentification { Type = nType, Id = stId, Version = stVersion, ModuleId = stModuleId };
            }

            public IDeviceFamily GetDeviceFamily(string stFamily)
            {
                return CallOwn(repository, "GetDeviceFamily", stFamily) as IDeviceFamily;
            }

            public IDeviceCategory GetDeviceCategory(int nCategory)
            {
                return CallOwn(repository, "GetDeviceCategory", nCategory) as IDeviceCategory;
            }
        }
    }
}

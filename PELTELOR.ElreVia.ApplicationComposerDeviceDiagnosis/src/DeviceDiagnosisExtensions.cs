// Written for this build: part of 003's own code that was not shipped (the extension methods its code calls).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>The helpers of GH and DOH in the form of extension methods.</summary>
    internal static class DeviceDiagnosisExtensions
    {
        /// <summary>The device diagnosis instances among the instances (<see cref="GH.FilterForDeviceDiagnosis"/>).</summary>
        public static IEnumerable<IModuleInstance> FilterForDeviceDiagnosis(this IEnumerable<IModuleInstance> instances)
        {
            return GH.FilterForDeviceDiagnosis(instances);
        }

        /// <summary>The children of the object that are of the type (<see cref="GH.EnumChildrenOfType{T}(IObject)"/>).</summary>
        public static IEnumerable<T> EnumChildrenOfType<T>(this IObject o)
        {
            return GH.EnumChildrenOfType<T>(o);
        }

        /// <summary>The instance of the device's diagnosis function block (<see cref="DOH.TryToGetDiagInstance"/>).</summary>
        public static string TryToGetDiagInstance(this IDeviceObject2 devObj, DDGArgs args, out string stFBName)
        {
            return DOH.TryToGetDiagInstance(devObj, args, out stFBName);
        }
    }
}

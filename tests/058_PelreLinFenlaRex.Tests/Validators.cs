using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>The compile validators of the Modbus editor as the program has them: created by the component model, those that match the device.</summary>
    static class Validators
    {
        internal static List<ICompileValidator> For(IDeviceObject device) =>
            ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICompileValidator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<ICompileValidator>()
                .Where(v => v.GetType().Assembly == typeof(APEnvironment).Assembly)
                .Where(v => v.GetMatch(((IDeviceObject5)device).DeviceIdentificationNoSimulation) > MatchCode.Unknown)
                .ToList();

        /// <summary>Runs the matching validators after a compile; the messages they give.</summary>
        internal static IList<PELTELOR.ElreVia.Core.Messages.IMessage> Validate(IDeviceObject device, out bool bValid)
        {
            var result = new ValidationResult();
            bValid = true;
            foreach (ICompileValidator validator in For(device))
                bValid = validator.ValidateAfterCompile(device, result) && bValid;
            return result.Messages;
        }
    }
}

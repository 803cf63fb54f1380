using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Validator applied for the update operation including update number, update compile
    /// </summary>
    public interface IHWConfigValidator : ICompileValidator, IValidator
    {
        /// <summary>
        /// Validate the given device and its sub-nodes
        /// </summary>
        /// <param name="device">the given device</param>
        /// <param name="result">the validation result</param>
        /// <returns>false if failed</returns>
        bool Validate(IDevice device, IValidationResult result);
    }
}

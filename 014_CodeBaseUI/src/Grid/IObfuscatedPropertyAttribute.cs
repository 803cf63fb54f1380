using CodeBase.DeviceBinding;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// An interface declaration fopr ObfuscatedPropertyAttribute 
    /// </summary>
    public interface IObfuscatedPropertyAttribute
    {
        /// <summary>
        /// Position of the property to be obfuscated
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Could be decided weather the property is obfuscated by the user or should be obfuscated by default.
        /// </summary>
        /// <param name="deviceBinding">Device binding of DeviceObject.</param>
        /// <returns>True when the property is obfuscated by the user</returns>
        bool IsObfuscated(IDeviceBinding deviceBinding);
    }
}

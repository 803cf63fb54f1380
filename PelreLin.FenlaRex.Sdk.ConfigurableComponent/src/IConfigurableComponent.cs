// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 055 (and extended for 056): a
// configuration item that loads its value from the device, with the members its callers use.
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// A configuration item whose value is read from the device's parameters; it may hold named sub-items.
    /// </summary>
    public interface IConfigurableComponent : IDisposable
    {
        /// <summary>
        /// Reads the item from the device; returns whether the value could be loaded.
        /// </summary>
        bool LoadConfigData();

        /// <summary>
        /// Writes the item's value to the device; returns whether it was written.
        /// </summary>
        bool CommitChange();

        /// <summary>
        /// Text naming the item (its property path, e.g. the sub-element of a parameter it stands for).
        /// </summary>
        string ConfigItemPath { get; }

        /// <summary>
        /// Where the item reads and writes its parameter (null for an item made of sub-items only).
        /// </summary>
        IParameterProvider ParameterProvider { get; }

        /// <summary>
        /// The sub-item of that name, or null.
        /// </summary>
        IConfigurableComponent GetSubComponent(string componentName);

        /// <summary>
        /// Takes the values of another item of the same kind (written to the device when bCommit).
        /// </summary>
        bool Update(IConfigurableComponent src, bool bCommit);

        /// <summary>
        /// Whether the item (and its sub-items) can be read from the device as configured.
        /// </summary>
        bool ConsistenceCheck();
    }
}

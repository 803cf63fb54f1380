// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The named configuration entries of a test action.</summary>
    [ReleasedInterface]
    public interface ITestActionConfiguration : IEnumerable<ITestActionConfigurationEntry>
    {
        /// <summary>The entry with the given name, or null if there is none.</summary>
        ITestActionConfigurationEntry this[string stName] { get; }

        /// <summary>Number of entries.</summary>
        int Count { get; }

        /// <summary>True if an entry with the given name exists.</summary>
        bool Contains(string stName);

        /// <summary>Adds an empty entry with the given name and returns it.</summary>
        ITestActionConfigurationEntry Add(string stName);

        /// <summary>Removes the entry with the given name, if there is one.</summary>
        void Remove(string stName);
    }
}

using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces.ConfigurationData
{
    /// <summary>
    /// Extends IConfigurationData so one configuration can carry several material numbers, each
    /// with its own product name, replacing the single MaterialNo.
    /// </summary>
    public interface IConfigurationData2 : IConfigurationData
    {
        /// <summary>
        /// Gets or sets a list containing all assignments of material numbers and their possibly differing product names.
        /// </summary>
        List<IMaterialNoNameAssignment> MaterialNosAndNames { get; set; }
    }
}

using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces.ConfigurationData
{
    /// <summary>
    /// Configuration data attached to an object as a ELREVIA object property, holding a single
    /// material number.
    /// </summary>
    public interface IConfigurationData : IObjectProperty
    {
        /// <summary>
        /// Gets or sets the material number.
        /// </summary>
        [System.Obsolete("This property is obsolete as of 6.3.0.0. Use 'MaterialNosAndNames' property instead.")]
        string MaterialNo { get; set; }
    }
}

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces.ConfigurationData
{
    /// <summary>
    /// Pairs one material number with the product name shown for it, since names may differ between
    /// material numbers of the same configuration.
    /// </summary>
    public interface IMaterialNoNameAssignment
    {
        /// <summary>
        /// Gets or sets the material number
        /// </summary>
        string MaterialNo { get; set; }

        /// <summary>
        /// Gets or sets the material name
        /// </summary>
        string Name { get; set; }
    }
}

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Dia device appearance information
    /// </summary>
    public interface IDiaDeviceAppearanceInfo
    {
        /// <summary>
        /// ModuleWidth (mm)
        /// </summary>
        string ModuleWidth { get; }

        /// <summary>
        /// Internal power supply (mA)         *Release date: 2017/12/07
        /// </summary>
        string CurrentConsumption { get; }

        /// <summary>
        /// External  power supply (mA)        *Release date: 2017/12/07
        /// </summary>
        string ExtCurrentConsumption { get; }

        /// <summary>
        /// Output (mA)                        *Release date: 2017/12/07
        /// This value is allowed to modify by SDK Pro and will be saved to project device node
        /// </summary>
        string CurrentOutput { get; set; }

        /// <summary>
        /// Clone the AppearanceInfo
        /// </summary>
        /// <returns></returns>
        IDiaDeviceAppearanceInfo Clone();
    }
}

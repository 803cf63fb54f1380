namespace MemoryConsumption.Enums
{
    /// <summary>
    /// Specifies the types of memory areas of a device.
    /// </summary>
    /// <remarks>Supported device XML codes are found in Core.resources</remarks>
    /// <seealso href="ELREVIA.chm::/HowTos/MemoryAreaSpecifierHTs.html"/>
    public enum MemoryAreaType
    {
        /// <summary>
        /// Specifies the symbolic memory area of the device
        /// for global variables
        /// </summary>
        SymbolicMemoryArea,

        /// <summary>
        /// Specifies the memory area for retained variables
        /// </summary>
        RetainMemoryArea,

        /// <summary>
        /// Specifies the memory area for persistant variables
        /// </summary>
        PersistentMemoryArea,

        /// <summary>
        /// Specifies the memory area for code
        /// </summary>
        CodeMemoryArea = 6
    }
}

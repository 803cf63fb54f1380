namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// This interface allows getting information about possibly active PDO0...3 mappings on a given device and disabling them.
    /// </summary>
    public interface IProcessDataInfoProvider
    {
        /// <summary>
        /// Returns if process data has been enabled for a given device reference.
        /// </summary>
        bool IsProcessDataEnabled(ushort deviceReference);

        /// <summary>
        /// Disables process data and all assigned object mappings for a given device reference.
        /// </summary>
        void DisableProcessData(ushort deviceReference);
    }
}

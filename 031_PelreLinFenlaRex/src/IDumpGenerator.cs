namespace PelreLin.FenlaRex {
    /// <summary>
    /// Contract for writing a process memory dump to a file.
    /// </summary>
    internal interface IDumpGenerator {
        /// <summary>
        /// Dumps the process identified by pid into fileToDump.
        /// </summary>
        void DumpToFile(int pid, string fileToDump);
        /// <summary>
        /// Overload with no pid; the target process is not given by the caller.
        /// </summary>
        void DumpToFile(string fileToDump);
    }
}

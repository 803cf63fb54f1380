namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Interface for a table element representing a auxiliary or macro command.</summary>
    internal interface IMFunElem : ITableElem {
        /// <summary>
        /// Command number; Param1 and Param2 are its arguments.
        /// </summary>
        short Value { get; }
        double Param1 { get; }
        double Param2 { get; }
    }

}

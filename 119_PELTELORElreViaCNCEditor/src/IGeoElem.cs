namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Interface for a table element representing a geometric element.</summary>
    internal interface IGeoElem : ITableElem {
        /// <summary>
        /// Parameters of the geometric element; settable so an edit can swap the whole set.
        /// </summary>
        GeoElemParams Params { get; set; }
    }
    
}

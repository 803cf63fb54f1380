namespace PELTELOR.ElreVia.CNCEditor {

    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>Interface for a CNC editor table object.</summary>
    interface ICNCTableObject : IObject, ICloneable, IComparable, ICNCProgramSource {
        /// <summary>List of elements of which the program is generated.</summary>
        IList<ITableElem> Elements { get; }
        /// <summary>
        /// Replaces the whole element list at once rather than editing entries one by one.
        /// </summary>
        void ReplaceElements(IEnumerable<ITableElem> elems);
        /// <summary>Converts the CNCTableObject to G-Code.</summary>
        /// <param name="bOmitRedundantGWords">If true, do not list G-words if they remain unchanged.</param>
        /// <param name="stGCode">The G-Code output.</param>
        /// <returns>A list of CNCMessages.</returns>
        IEnumerable<ICNCMessage> ConvertToGCode(bool bOmitRedundantGWords, out string stGCode);
    }
    
}

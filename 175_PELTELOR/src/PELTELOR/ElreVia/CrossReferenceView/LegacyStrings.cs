namespace PELTELOR.ElreVia.CrossReferenceView {
    using System;
    
    
    /// <summary>
    ///   Type used to look up the legacy localized strings.
    /// </summary>
    internal class LegacyStrings {
        
        /// <summary>
        /// Only its type is used, as the key for resource lookups.
        /// </summary>
        public LegacyStrings() {
        }
    }
}

/*
 * Holds the objects-imported manager identifier, both as its text constant and as a Guid parsed
 * from that text.
 */
namespace SafetySupport.Guids
{
    using System;

    public static class ObjectGuids
    {
        #region Public Constants
        public const string ObjectsImportedManagerGuidText = "{51020c01-7bd0-46da-81c0-e2499beab197}";
        #endregion

        #region Public Properties and Indexers
        /// <summary>
        /// Built from the text constant when the type initializes, so the two forms always match.
        /// </summary>
        public static Guid ObjectsImportedManagerGuid { get; } = new Guid(ObjectsImportedManagerGuidText);
        #endregion
    }
}

/*
 * Declares the contract for tracking imported objects. It can report whether a safety project is
 * being imported, test single objects by handle and Guid, stub or meta object, suspend or resume
 * tracking for given Guids or all of them, and hand out an object to modify.
 */
namespace SafetySupport
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IObjectsImportedManager
    {
        bool IsImportingSafetyProject { get; }

        bool AreObjectsImported { get; }

        bool IsObjectImported(int projectHandle, Guid objectGuid);

        bool IsObjectImported(IMetaObjectStub stub);

        bool IsObjectImported(IMetaObject metaObject);

        void SuspendAll();

        void ResumeAll();

        /// <summary>
        /// params lets callers pass one Guid, several, an existing array or none at all.
        /// </summary>
        void Suspend(params Guid[] objectGuids);

        /// <summary>
        /// Resume is a keyword in Visual Basic, which is what CA1716 flags.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "TODO: Fix and remove this when possible.")]
        void Resume(params Guid[] objectGuids);

        IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(IMetaObjectStub stub);

        IMetaObject GetObjectToModify(IMetaObject metaObject);
    }
}

namespace Protocols.PreventModification
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using PELTELOR.ElreVia.Core.Objects;
	using CodeObject;

	/// <summary>
	/// Interface to prevent modification of added objects.
	/// </summary>
	public interface IPreventObjectModification
	{
		/// <summary>
		/// Adds to prevent modification object.
		/// </summary>
		/// <param name="type">The object type.</param>
		/// <param name="modificationOption">The prevent option.</param>
		/// <param name="predicate">The prevent condition.</param>
		void Add(Type type, ModificationOption modificationOption = ModificationOption.All, Predicate<IMetaObjectStub> predicate = null);

		/// <summary>
		/// Adds to prevent modification object.
		/// </summary>
		/// <param name="preventModification">The callback.</param>
		void Add(Func<IMetaObjectStub, ModificationOption> preventModification);

		/// <summary>
		/// Adds to prevent modification object.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="modificationOption">The prevent option.</param>
		/// <param name="tags">Object tag.</param>
		void Add(int projectHandle, Guid objectGuid, ModificationOption modificationOption = ModificationOption.All, params string[] tags);

		/// <summary>
		/// Gets code objects as stub from the project.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="tag">The object tag.</param>
		/// <returns>Meta object stub as unsorted enumeration.</returns>
		IEnumerable<ObjectRef> GetObjectRefs(int projectHandle, string tag);

		/// <summary>
		/// Gets code objects as stub from the project.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="tag">The object tag.</param>
		/// <returns>Meta object stub as unsorted enumeration.</returns>
		IEnumerable<IMetaObjectStub> GetStubs(int projectHandle, string tag);

		/// <summary>
		/// Gets only objects that exist on the target as meta object stub from the project.
		/// </summary>
		/// <param name="referenceStub">The reference stub for the compare of the device identification.</param>
		/// <param name="tag">The object tag.</param>
		/// <returns>Meta object stub as unsorted enumeration.</returns>
		IEnumerable<IMetaObjectStub> GetStubsFromPlc(IMetaObjectStub referenceStub, string tag);

		/// <summary>
		/// Registers a project object as code object.
		/// </summary>
		/// <param name="stub">The GUID of the object.</param>
		/// <param name="modificationOption">The prevent option.</param>
		void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.All);

		/// <summary>
		/// Renames a registered object.
		/// </summary>
		/// <param name="stub">The meta object stub.</param>
		/// <param name="newName">The new name of the object.</param>
		void RenameObject(IMetaObjectStub stub, string newName);

		/// <summary>
		/// Removes an registered object.
		/// </summary>
		/// <param name="stub">The meta object stub.</param>
		void RemoveObject(IMetaObjectStub stub);

		/// <summary>
		/// Create the property
		/// </summary>
		/// <param name="options">The modification flag.</param>
		/// <returns>The property for prevent modification.</returns>
		[Obsolete("Don't use this property. The project with this property crash when open on ELREVIA.")]
		IPreventModificationProperty CreateModificationProperty(ModificationOption options);

		/// <summary>
		/// Creates a service object to work with prevent
		/// modification variables with device specific gvl.
		/// </summary>
		/// <param name="legacyObjectGuid">The legay object GUID.</param>
		/// <param name="objectTag">The object tag for search.</param>
		/// <param name="objectName">The object name.</param>
		/// <param name="folderName">The folder name for the object.</param>
		/// <param name="modificationOption">The prevent modification option.</param>
		/// <param name="objectType">The object type.</param>
		/// <returns>The service for prevent modification variables.</returns>
		IObjectService CreateObjectService(
			Guid legacyObjectGuid,
			string objectTag,
			string objectName,
			string folderName,
			ModificationOption modificationOption,
			ObjectType objectType);

		/// <summary>
		/// Suspends all prevent modification mechanism.
		/// </summary>
		void SuspendAll();

		/// <summary>
		/// Resumes all prevent modification mechanism.
		/// </summary>
		void ResumeAll();

		/// <summary>
		/// Suspends the prevent modification for object.
		/// </summary>
		/// <param name="objectGuid">The object GUID.</param>
		void Suspend(Guid objectGuid);

		/// <summary>
		/// Resumes the prevent modification for object.
		/// </summary>
		/// <param name="objectGuid">The object GUID.</param>
		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", Justification = "Other method name would be unclear.")]
		void Resume(Guid objectGuid);

		/// <summary>
		/// Resets all suspended and overrieded protections.
		/// </summary>
		void ResetAllProtections();

		/// <summary>
		/// Gets the gvl or code object read only.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <returns>The prevent modification option.</returns>
		ModificationOption GetModificationOption(int projectHandle, Guid objectGuid);

		/// <summary>
		/// Enables modification of prevent modification object for the action.
		/// </summary>
		/// <param name="stub">The meta object stub.</param>
		/// <param name="modifyObject">The action, where the modification should be possible.</param>
		/// <returns>
		/// If the modification and the save of the stub was successful.
		/// </returns>
		bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject);

		/// <summary>
		/// Enables modification of prevent modification object for the action and save the stub.
		/// </summary>
		/// <param name="stub">The meta object stub.</param>
		/// <param name="modifyObject">The action, where the modification should be possible.</param>
		void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject);
	}
}

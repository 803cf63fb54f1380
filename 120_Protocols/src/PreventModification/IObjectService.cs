namespace Protocols.PreventModification
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ImplementationObject;
	using CodeObject;

	/// <summary>
	/// Service for referenced objects.
	/// </summary>
	public interface IObjectService
	{
		/// <summary>
		/// Gets the object guid of the first legacy object.
		/// </summary>
		Guid LegacyObjectGuid { get; }

		/// <summary>
		/// Gets the name of the object.
		/// </summary>
		string ObjectName { get; }

		/// <summary>
		/// Creates a object as legacy object.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <returns>The reference of the created object.</returns>
		ObjectRef CreateLegacyObject(int projectHandle);

		/// <summary>
		/// Gets all added objects of the device.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		IEnumerable<ObjectRef> GetObjects(int projectHandle);

		/// <summary>
		/// Gets the code object from the plc.
		/// </summary>
		/// <param name="referenceStub">Filter for project and device.</param>
		/// <returns>The code object from the plc.</returns>
		IMetaObjectStub GetStubFromPlc(IMetaObjectStub referenceStub);

		/// <summary>
		/// Require that all referenced objects will be added to project.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		void AddPreventModification(int projectHandle, Guid objectGuid);

		/// <summary>
		/// Updates the object from text and paste results to the plc.
		/// </summary>
		/// <param name="referenceStub">Filter for project and device.</param>
		/// <param name="interfaceContent">The interface in IL for gvl objects.</param>
		/// <param name="implementationContent">The implementation in IL for gvl and pou objects.</param>
		/// <param name="afterUpdate">The action after update the object.</param>
		void UpdateObjectFromPlc(IMetaObjectStub referenceStub, string interfaceContent, string implementationContent, Action<IEditor> afterUpdate = null);

		/// <summary>
		/// Updates the object.
		/// </summary>
		/// <param name="referenceStub">Filter for project and device.</param>
		/// <param name="interfaceContent">The interface in IL for gvl objects.</param>
		/// <param name="implementationObject">The implementation object for pou objects.</param>
		/// <param name="objectGuid">The GUID of the created code object.</param>
		/// <param name="afterUpdate">The action after update the object.</param>
		void UpdateObjectFromPlc(
			IMetaObjectStub referenceStub,
			string interfaceContent,
			IImplementationObject implementationObject,
			out Guid objectGuid,
			Action<IEditor> afterUpdate = null);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Obsolete hook; a registered hook must be removed with SetCustomInterface(guid, null) or it
	/// stays referenced.
	/// </summary>
	[Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsObjectSerializationCustomizationHook (in the RevisionControlSystemHooks) instead.")]
	[ReleasedInterface]
	/// <summary>
	/// Marker interface for objects that can customize the behaviour of metahabour objects serialization and deserialization routines
	/// for certain objects. If a serialization hook has been set, it should be removed from registerd object as soon as possible to avoid memory leaks.
	/// The serialization hook also does not survive to be persisted.
	/// </summary>
	/// <remarks>Enable the serialization hook for an object by calling Interfaces.SetCustomInterface(guid, this), remove the serialization hook by
	/// calling Interfaces.SetCustomInterface(guid, null)</remarks>
	public interface ISvnObjectSerializationCustomizationHook
	{
		/// <summary>
		/// Called after an object of the configuration folder has been read from the repository and parsed to a concrete IObject
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="obj">The object unparsed</param>
		void InterceptObjectRead(int nProjectHandle, Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids, ref IObject obj);
		/// <summary>
		/// Called after an object of the configuration folder object that is not an IObject type has been read from the repository and parsed to concrete IObjectProperty Objects
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="properties">ObjectProperties</param>
		void InterceptPropertyRead(int nProjectHandle, Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids, IList<IObjectProperty> properties);
		/// <summary>
		/// Called after an object or property object of the configuration folder has been read from the repository and was replaced by properties.
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="ObjectGuid">The guid of the object</param>
		/// <param name="newObj">The object that has been replaced</param>
		/// <param name="existingProperties">The existing properties has matched to the object that were initialized successfully</param>
		/// <param name="newProperties">New properties converted from the object</param>
		void InterceptPropertyReplacement(int nProjectHandle, Guid ObjectGuid, IObject newObj, IList<IObjectProperty> existingProperties, IList<IObjectProperty>newProperties);
		/// <summary>
		/// Called after an object of the configuration folder object is about to be written and parsed to property objects
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="obj">The object unparsed</param>
		/// <param name="properties">Already converted to property objects</param>
		void InterceptWrite(int nProjectHandle, ref Guid objectGuid, ref Guid objectTypeGuid, ref string Name, IList<Guid> embeddedTypeGuids, ref IObject obj, IList<IObjectProperty> properties);
	}
	/// <summary>
	/// The overloads take an extra isExternal flag for objects outside the own configuration
	/// folder.
	/// </summary>
	[Obsolete("This hook is specific to the SVN plugin and may be phased out in a future version. You should implement the RCS neutral interface IRcsObjectSerializationCustomizationHook (in the RevisionControlSystemHooks) instead.")]
	[ReleasedInterface]
	/// <summary>
	/// An extension of <see cref="ISvnObjectSerializationCustomizationHook"/> interface to handle objects, that are located not inside but outside of (the own) configuration folder.
	/// The method according to <see cref="ISvnObjectSerializationCustomizationHook"/> but with an additional parameter controling whether or not the object is internal or external.
	/// </summary>
	public interface ISvnObjectSerializationCustomizationHook2 : ISvnObjectSerializationCustomizationHook
	{
		/// <summary>
		/// Called after an object of the configuration folder has been read from the repository and parsed to a concrete IObject
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="obj">The object unparsed</param>
		/// <param name="isExternal">Was the object located inside of the configuration folder or external</param>
		void InterceptObjectRead(int nProjectHandle, Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids, ref IObject obj, bool isExternal);
		/// <summary>
		/// Called after an object of the configuration folder object that is not an IObject type has been read from the repository and parsed to concrete IObjectProperty Objects
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="properties">ObjectProperties</param>
		/// <param name="isExternal">Was the object located inside of the configuration folder or external</param>
		void InterceptPropertyRead(int nProjectHandle, Guid objectGuid, Guid objectTypeGuid, string Name, IList<Guid> embeddedTypeGuids, IList<IObjectProperty> properties, bool isExternal);
		/// <summary>
		/// Called after an object or property object of the configuration folder has been read from the repository and was replaced by properties.
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="ObjectGuid">The guid of the object</param>
		/// <param name="newObj">The object that has been replaced</param>
		/// <param name="existingProperties">The existing properties has matched to the object that were initialized successfully</param>
		/// <param name="newProperties">New properties converted from the object</param>
		/// <param name="isExternal">Was the object located inside of the configuration folder or external</param>
		void InterceptPropertyReplacement(int nProjectHandle, Guid ObjectGuid, IObject newObj, IList<IObjectProperty> existingProperties, IList<IObjectProperty>newProperties, bool isExternal);
		/// <summary>
		/// Called after an object of the configuration folder object is about to be written and parsed to property objects
		/// </summary>
		/// <param name="nProjectHandle">The current project handle. Do not remove the current project from the project structure!</param>
		/// <param name="objectGuid">The guid of the object</param>
		/// <param name="objectTypeGuid">Type guid of the object</param>
		/// <param name="Name">Current name of the object</param>
		/// <param name="embeddedTypeGuids">Supported interface guids of the object</param>
		/// <param name="obj">The object unparsed</param>
		/// <param name="properties">Already converted to property objects</param>
		/// <param name="isExternal">Was the object located inside of the configuration folder or external</param>
		void InterceptWrite(int nProjectHandle, ref Guid objectGuid, ref Guid objectTypeGuid, ref string Name, IList<Guid> embeddedTypeGuids, ref IObject obj, IList<IObjectProperty> properties, bool isExternal);
	}
}

/*
 * Minimal IMetaObject that wraps one IObject and a GUID. It reports an empty name, namespace and
 * parent, index zero, and always modifiable. Sub-object and property members throw, so any caller
 * enumerating sub-objects or properties gets an exception; only the object, the GUID and the
 * project handle carry data.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	[TypeGuid("{4DEAFC7B-DC1A-4A6C-B1B3-703F88DEC1E9}")]
	[StorageVersion("4.3.0.0")]
	partial class STSnippetMetaObject : GenericObject2, IMetaObject
	{

		#region Fields

		IObject	_obj;
		Guid	_objectGuid;
	
		#endregion

		#region Constructors

		/// <summary>
		/// Leaves Object null and ObjectGuid empty; afterwards only ObjectGuid can be set.
		/// </summary>
		public STSnippetMetaObject()
		{

		}

		public STSnippetMetaObject(IObject obj, Guid objectGuid)
		{
			_obj = obj;
			_objectGuid = objectGuid;
		}

		#endregion


		#region IMetaObject methods

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
			set
			{
				_objectGuid = value;
			}
		}

		public int ProjectHandle
		{
			// Read on every access, so it follows whichever project is primary when queried, not
			// when the object was built.
			get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
		}
	
		public IObject Object
		{
			get { return _obj; }
		}

		public string Name
		{
			get { return string.Empty; }
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public Guid[] SubObjectGuids
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public bool OrderedSubObjects
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public int Index
		{
			get { return 0; }
		}

		public Guid ParentObjectGuid
		{
			get { return Guid.Empty; }
		}

		public bool IsToModify
		{
			get { return true; }
		}

		#endregion

		#region IGenericObject methods

		public IObjectProperty[] Properties
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public IObjectProperty GetProperty(Guid propertyGuid)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void AddProperty(IObjectProperty property)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void RemoveProperty(Guid propertyGuid)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}

/*
 * Persistent object for a POU call placed under a task. It stores an id and a comment, accepts
 * only a parent that implements ITaskObject, accepts no children, and allows any name. Most
 * IObject members return fixed values: no embedded objects, no content or position text, an empty
 * namespace and no id generator. ObjectsToUpdate reports the parent guid taken from MetaObject, so
 * MetaObject must be set before it is read.
 */
namespace PELTELOR.ElreVia.TaskObject
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.TaskConfig;

	#region class TaskPOUCallObject
	[TypeGuidAttribute("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}")]
	[StorageVersion(V3_5_3_0.Version)]
	public class TaskPOUCallObject : GenericObject2, ITaskPOUCallObject, IOnlineUsedTransientObject
	{
		#region Ids

		[StorageVersion(V3_5_3_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Id" )]
		private long _lId = -1;
		#endregion

		#region members
		/// <summary>
		/// Stored data uses the name given in the attribute, not the field name.
		/// </summary>
		[StorageVersion(V3_5_3_0.Version)]
		[DefaultDuplicationAttribute( DuplicationMethod.DeepCopy )]
		[DefaultSerializationAttribute( "Commet" )]
		private string _stComment = string.Empty;
		#endregion

		IMetaObject _metaObject = null;

		public IMetaObject MetaObject { set { _metaObject = value; } get { return _metaObject; } }
		/// <summary>
		/// Reads the class's TypeGuidAttribute by reflection on every call. Index 0 throws if the
		/// attribute is removed from the class.
		/// </summary>
		public static Guid TypeGuid { get { return ((TypeGuidAttribute)(typeof(TaskPOUCallObject)).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }
		public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

		#region IObject interface

		#region overrideable methods

		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}
		
		/// <summary>
		/// A null parent is rejected here, while CheckRelationships below accepts it.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			if(null != parentObject)
			{
				if(ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns -1 only for a non-null parent that does not implement ITaskObject, and 0
		/// otherwise. childObjects is ignored.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// check parent
			if(null != parentObject)
			{
				if(ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName))
				{
					//OK
				}
				else
				{
					return -1;
				}
			}
			else
			{
				//OK
			}
			// both OK
			return 0;
		}
		#endregion

		#region renaming

		public bool CanRename { get { return true; } }
		public bool CheckName(string stName)
		{
			return true;
		}
		
		public void HandleRenamed()
		{
		}
		#endregion
		/// <summary>
		/// Throws NullReferenceException if MetaObject was never set.
		/// </summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				return new Guid[]{_metaObject.ParentObjectGuid};
			}
		}
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}
		
		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public Guid Namespace { get { return Guid.Empty; } }
			
		public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
		#endregion
		public string Comment 
		{
			get { return _stComment; }
			set { _stComment = value; }
		}
		public long Id
		{
			get { return _lId; }
			set { _lId = value; }
		}

		#region IObject Members


		public void Initialize(bool firstCall)
		{
			
		}

		#endregion
	}
	#endregion
}

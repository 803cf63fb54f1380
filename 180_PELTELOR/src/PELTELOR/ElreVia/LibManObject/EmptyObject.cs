using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// An empty object that is used in the repair function of project archives.
	/// </summary>
	[TypeGuid("{E6A830B2-1151-4cd6-A57F-050F707B24A7}")]
	[StorageVersion("3.3.0.0")]
	public class EmptyObject : GenericObject2, IEmptyObject, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EmptyObject()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EmptyObject" /> class.
		/// </summary>
		/// <param name="originalObjectType">Type of the original object type.</param>
		/// <param name="originalEmbeddedObjectTypes">The original embedded object types.</param>
		/// <exception cref="ArgumentNullException">originalObjectType is <c>null</c></exception>
		public EmptyObject(Type originalObjectType, Type[] originalEmbeddedObjectTypes)
		{
			if (originalObjectType == null)
				throw new ArgumentNullException("originalObjectType");

			// Only the type GUID is stored, so the original type need not be loadable later; a
			// type without TypeGuidAttribute makes the index throw.
			_originalObjectTypeGuid = ((TypeGuidAttribute)(originalObjectType.GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;

			// A null array is kept as null rather than as an empty array, and is serialized that
			// way.
			if (originalEmbeddedObjectTypes == null)
				_originalEmbeddedObjectTypeGuids = null;
			else
			{
				_originalEmbeddedObjectTypeGuids = new Guid[originalEmbeddedObjectTypes.Length];
				for (int i = 0; i < originalEmbeddedObjectTypes.Length; ++i)
				{
					// Each embedded type needs TypeGuidAttribute too, or construction fails part
					// way.
					_originalEmbeddedObjectTypeGuids[i] = ((TypeGuidAttribute)(originalEmbeddedObjectTypes[i].GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
				}
			}
		}


		#region IEmptyObject
		///<summary>
		/// Gets the GUID of the original object type.
		///</summary>
		public Guid OriginalObjectTypeGuid
		{
			get
			{
				return _originalObjectTypeGuid;
			}
		}

		///<summary>
		/// Gets the GUIDs of the original embedded object types.
		///</summary>
		public Guid[] OriginalEmbeddedObjectTypeGuids
		{
			get
			{
				return _originalEmbeddedObjectTypeGuids;
			}
		}
		#endregion	// IEmptyObject


		#region IObject
		/// <summary>
		/// Not serialized; set by the framework, and used only for the help keyword.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}

		public Guid Namespace
		{
			get
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// No name is accepted and renaming is refused, so a placeholder keeps the name it was
		/// given.
		/// </summary>
		public bool CheckName(string stName)
		{
			return false;
		}

		public bool CanRename
		{
			get
			{
				return false;
			}
		}

		public void HandleRenamed()
		{
			// do nothing
		}

		/// <summary>
		/// Returns the ST position text.
		/// </summary>
		/// <param name="nPosition">The position</param>
		/// <returns>The position text.</returns>
		public string GetPositionText(long nPosition)
		{
			return null;
		}

		/// <summary>
		/// Returns a substring of this object's contents.
		/// </summary>
		/// <param name="nPosition">On entry, the position where the substring is to begin. On
		/// exit, the position where the substring begins. If the exact position is not allowed, the search is
		/// started at a slightly lower position, and the position is adjusted to the nearest higher allowed
		/// position.</param>
		/// <param name="nLength">On entry, the desired number of characters. On exit, the adjusted number
		/// of characters which may be less than the original length because the substring end has to be adjusted
		/// to a higher position.</param>
		/// <param name="bWord">Indicates, that the substring is to expand to neighboring words to avoid truncation in
		/// the middle of a word.</param>
		/// <returns>The contents substring.</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return null;
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Accepts any parent and child so a repaired tree keeps its original structure around the
		/// placeholder.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return true;
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		/// <summary>
		/// Returns -1 in every case, whatever the parent and children passed in.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return -1;
		}
		#endregion	// IObject

		#region IHasAssociatedOnlineHelpTopic
		public string GetOnlineHelpKeyword()
		{
			// Without a meta object there is no help keyword.
			if (_metaObject == null)
				return null;

			return _metaObject.Name;
		}

		public string GetOnlineHelpUrl()
		{
			return null;
		}
		#endregion	// IHasAssociatedOnlineHelpTopic

		#region Private fields
		[StorageVersion("3.3.0.0"), DefaultSerialization("OriginalObjectTypeGuid"), DefaultDuplication(DuplicationMethod.Reference)]
		private Guid _originalObjectTypeGuid;

		/// <summary>
		/// Cloned on duplication so copies do not share the array.
		/// </summary>
		[StorageVersion("3.3.0.0"), DefaultSerialization("OriginalEmbeddedObjectTypeGuid"), DefaultDuplication(DuplicationMethod.Clone)]
		private Guid[] _originalEmbeddedObjectTypeGuids;

		private IMetaObject _metaObject;
		#endregion	// Private fields
	}
}

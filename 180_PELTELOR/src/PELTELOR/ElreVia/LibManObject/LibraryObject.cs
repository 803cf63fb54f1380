/*
 * Represents a referenced library by its file path and keeps the project handle and namespace
 * obtained when that library is opened. LibraryHandle loads on demand: while it holds the
 * INVALIDLIBHANDLE sentinel, reading it runs LoadLibrary. LoadLibrary reuses a project already
 * found by handle or path; otherwise it imports the file through the stored project converter or
 * opens it as a read-only library. It then records the handle and derives the namespace from the
 * file name with MakeValidNamespace. LibraryList is an ArrayList of these objects with typed add,
 * insert and access, a cloning copy, and a setter that pushes one converter onto every entry.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	#region LibraryObject class
	
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{06586AFE-36BD-478a-8979-424796C9FF91}")]
	public class LibraryObject : GenericObject2, ILibraryObject
	{
		private IMetaObject _metaObject;
		
		#region constructors
		public LibraryObject()
		{
		}
		
		public LibraryObject(String stPath)
		{
			_stLibraryPath = stPath;
			_guidProjectConverter = Guid.Empty;
			_libraryHandle = INVALIDLIBHANDLE;
		}
		#endregion
		
		
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("LibraryPath")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private String _stLibraryPath = String.Empty;
		
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Namespace")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private String _stNamespace = String.Empty;

		// Achtung: der Defaultwert von _guidProjectConverter darf nicht geändert werden
		// erst ab der 2.3 sind Library Objekte serialisierbar, so daß es sonst bei der Dekodierung bei Libraries aus V < 2.3
		// Probleme gibt.
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("ProjectConverterGuid")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private Guid _guidProjectConverter = Guid.Empty;
		
		
		
		/// <summary>
		/// Carries no serialization attribute, unlike the three fields above; it starts at the
		/// sentinel so that the first read of LibraryHandle triggers LoadLibrary.
		/// </summary>
		private int _libraryHandle = INVALIDLIBHANDLE;

		#region IPersistableVersion Members

		public override void AfterDeserialize()
		{

		}

		#endregion

		#region IProjectObject Members

		public IMetaObject MetaObject { get { return this._metaObject; } set { this._metaObject = value; } }
		public Guid Namespace { get { return Guid.Empty; } }

		public bool CheckName(string stName)
		{
			return true;
		}

		public bool CanRename { get { return true; } }

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public string GetContentString(ref long nStartPosition, ref long nEndPosition)
		{
			return null;
		}

		public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

		public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

		/// <summary>
		/// Relationship checks are delegated to Common with the meta object's project handle, so
		/// MetaObject must be assigned before these calls.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(this._metaObject.ProjectHandle,parentObject);
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(this._metaObject.ProjectHandle,parentObject,childObjects);
		}

		#endregion

		/// <summary>
		/// Returns the type guid of this class
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the GUID from this class's own TypeGuid attribute by reflection on every
				// access; index 0 exists because the attribute is declared on the class.
				return ((TypeGuidAttribute) typeof(LibraryObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#region ILibraryObject Member


		[DefaultDuplication(DuplicationMethod.Default)]
		public int LibraryHandle
		{
			get
			{
				// If opening fails, the sentinel stays and is returned, and the next read tries
				// again; an empty derived namespace does not stop the handle from being stored.
				if (_libraryHandle==INVALIDLIBHANDLE)
					LoadLibrary();
				return _libraryHandle;
			}
			set
			{
				_libraryHandle = value;
			}
		}

		public string LibraryPath
		{
			get { return _stLibraryPath; }
			set { _stLibraryPath = value; }
		}

		/// <summary>
		/// Returns library namespace prefix string 
		/// </summary>
		public string LibraryNamespace
		{
			get
			{
				return _stNamespace;
			}
			set
			{
				_stNamespace = value;
			}
		}

		/// <summary>
		/// Returns dependet libraries
		/// </summary>
		public ILibraryObject[] DependentLibraries
		{
			get
			{
                return new LibraryObject[0];
			}
		}

		private Guid ProjectConverterGuid
		{
			get { return _guidProjectConverter; }
			set { _guidProjectConverter = value; }
		}

		public IProjectConverter ProjectConverter
		{
			get
			{
				// Guid.Empty means no converter; otherwise every read asks APEnvironment for a new
				// converter by the stored GUID, so the null test in LoadLibrary also creates one.
				if (_guidProjectConverter == Guid.Empty)
					return null;
				else
					return APEnvironment.CreateProjectConverter(_guidProjectConverter);
			}
			set
			{
				// Only the converter's type GUID is kept, taken via TypeGuidAttribute.FromObject.
				_guidProjectConverter = TypeGuidAttribute.FromObject(value).Guid;
			}
		}
		#endregion ILibraryObject

		#region Privates
		/// <summary>
		/// Sentinel meaning no project handle; it equals int.MinValue.
		/// </summary>
		private static readonly int INVALIDLIBHANDLE = -2147483648;

		/// <summary>
		/// Converts any path into a valid library namespace by using the file name of the file
		/// </summary>
		/// <param name="stPath">Library file name</param>
		/// <returns>Library Namespace</returns>
		private string MakeValidNamespace(string stPath)
		{
			// Filenam without extension and path
			string stBase = Path.GetFileNameWithoutExtension(stPath);

			// Remove surrounding whitespaces
			stBase.TrimStart(null);
			stBase.TrimEnd(null);


			//convert into valid namespace
			string stNamespace = string.Empty;
			// Set right after an underscore is kept, so a run of underscores collapses to one; any
			// other character, valid or not, clears it.
			bool bNotBeginnWithUnderline = false;
			// Letters are always kept, digits only once something has been kept, and every other
			// character is dropped. For example, "3_My__Lib-2.library" becomes "3_My__Lib-2" and
			// then "_My_Lib2": the leading 3 is dropped, the double underscore becomes one, and
			// the 2 survives after the hyphen. A name with no letters or underscores yields an
			// empty string.
			for (int i = 0; i < stBase.Length; i++)
			{
				char c = stBase[i];
				if (c == '_')
				{
					if (!bNotBeginnWithUnderline)
					{
						// Seems to be valid, initial underline is allowed
						bNotBeginnWithUnderline = true;
						stNamespace += c;
					}
				}
				else
				{
					bNotBeginnWithUnderline = false;
					//known to be letter
					if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
						stNamespace += c;

					//known to be number
					if (stNamespace != string.Empty)
						if (c >= '0' && c <= '9')
							stNamespace += c;
				}
			}

			return stNamespace;
		}

		public bool LoadLibrary()
		{
			// get already open project
			IProject project = null;

			// Lookup order is stored handle first, then path, and only then a new import or open,
			// so a project already found either way is reused rather than opened again.
			if (_libraryHandle!=INVALIDLIBHANDLE)
			{
				project = APEnvironment.Engine.Projects.GetProjectByHandle(_libraryHandle);
			}

			if (project==null)
			{
				project = APEnvironment.Engine.Projects.GetProjectByPath(LibraryPath);
			}

			// currently not loaded, so we should try to load it
			if (project == null)
			{
				try
				{
					Guid converterGuid = ProjectConverterGuid;
					// ProjectConverter builds a converter instance here only to test for its
					// presence; the import itself is given the GUID.
					if (ProjectConverter != null)
					{
						// The path is saved before the import and written back afterwards, so
						// LibraryPath ends up as the value the import started with.
						String path = LibraryPath;
						project = APEnvironment.Engine.Projects.ImportProject(LibraryPath, LibraryPath, converterGuid);
						LibraryPath = path;
					}
					else
					{
						project = APEnvironment.Engine.Projects.OpenProject(LibraryPath,
							ProjectAttributes.Library,
							ProjectAttributes.ProvidesLanguageModel,
							ProjectAttributes.ReadOnly);
					}
				}
				catch
				{
					// ignore error
					_libraryHandle = INVALIDLIBHANDLE;
					// Any exception leaves the object unloaded with an empty namespace and reports
					// false instead of throwing.
					_stNamespace = string.Empty;
					return false;
				}	
			}
				
			// set handle
			this._libraryHandle = project.Handle;

			// Derive namespace from path as default
			this._stNamespace = MakeValidNamespace(LibraryPath);

			// Namespace is required
			if (this._stNamespace == string.Empty)
			{
				// The handle is already stored at this point, so false here means the project is
				// loaded but its file name gave no usable namespace; a namespace set before this
				// call is overwritten by the derived one in either case.
				return false;
			}

			return true;
		}
		#endregion
	}

	#endregion

	#region LibraryList Class

	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{072E50AF-DEB7-4f75-8459-531A685203C1}")]
	public class LibraryList : System.Collections.ArrayList, System.ICloneable
	{
		/// <summary>
		/// These typed versions hide ArrayList's object overloads only when called through a
		/// LibraryList reference.
		/// </summary>
		public new int Add(ILibraryObject library)
		{
			return base.Add(library);
		}

		public new void Insert(int nIndex, ILibraryObject library)
		{
			base.Insert(nIndex, library);
		}

		public override void RemoveAt(int iIndex)
		{
			base.RemoveAt (iIndex);
		}

		public ILibraryObject Library(int nIndex)
		{
			return (ILibraryObject) base[nIndex];
		}
		
		public ILibraryObject[] Libraries
		{
			get
			{
				// Returns a new array copy, so changing that array does not change the list.
				ILibraryObject[] clone = new ILibraryObject[base.Count];
				base.CopyTo(clone, 0);
				return clone;
			}
		}

		public override object Clone()
		{
			LibraryList list = new LibraryList();
			
			for (int i = 0; i < Count; i++)
			{
				// Each element is cast to GenericObject and the result of its Clone is added, so
				// the copy holds what each element's Clone returns rather than the same
				// references.
				list.Add(((Core.Objects.GenericObject) this[i]).Clone());
			}
			return list;
		}


		public IProjectConverter ProjectConverter
		{
			set
			{
				// Assigns the same converter to every library, and each library keeps only that
				// converter's type GUID.
				for (int i = 0; i < Count; i++)
				{
					ILibraryObject lib = base[i] as ILibraryObject;
					lib.ProjectConverter = value;
				}
			}
		}
	}

	#endregion LibraryList
}

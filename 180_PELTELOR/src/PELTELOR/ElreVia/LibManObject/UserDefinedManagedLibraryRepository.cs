using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Presents a user defined managed library repository.
	/// </summary>
	[TypeGuid("{B8D40B08-7D22-4669-AFD2-1D431A18AAFC}")]
	[StorageVersion("3.3.0.0")]
	public partial class UserDefinedManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
	{
		#region Public Methods
		/// <summary>
		/// Default constructor.
		/// </summary>
		public UserDefinedManagedLibraryRepository()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserDefinedManagedLibraryRepository" /> class.
		/// </summary>
		/// <param name="stRootFolder">The root folder.</param>
		/// <param name="stName">The name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="stRootFolder"/> is <b>null</b> or <paramref name="stName"/> is <b>null</b>.</exception>
		public UserDefinedManagedLibraryRepository(string stRootFolder, string stName)
		{
			// Both values must be non-null; the properties rely on this and never return null.
			if (stRootFolder == null)
				throw new ArgumentNullException("stRootFolder");

			if (stName == null)
				throw new ArgumentNullException("stName");

			_stRootFolder = stRootFolder;
			_stName = stName;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the root folder of this repository (in the file system).
		/// </summary>
		public override string RootFolder
		{
			get
			{
				return _stRootFolder;
			}

			set
			{
				// Editable is always true here, so this check never throws in this class.
				if (Editable == false)
					throw new InvalidOperationException("This repository is not editable.");

				if (value == null)
					throw new ArgumentNullException();

				_stRootFolder = value;
			}
		}

		/// <summary>
		/// Gets or sets the repository's name.
		/// </summary>
		public override string Name
		{
			get
			{
				return _stName;
			}

			set
			{
				if (value == null)
					throw new ArgumentNullException();

				_stName = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the repository is editable.
		/// </summary>
		public override bool Editable
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Private Fields
		/// <summary>
		/// Serialized under these names; renaming a key breaks loading of stored repositories.
		/// </summary>
		[StorageVersion("3.3.0.0"), DefaultSerialization("RootFolder"), DefaultDuplication(DuplicationMethod.Reference)]
		private string _stRootFolder;

		[StorageVersion("3.3.0.0"), DefaultSerialization("Name"), DefaultDuplication(DuplicationMethod.Reference)]
		private string _stName;
		#endregion
	}
}

/*
 * Models the entries of a library manager: an abstract base holds the serialized attributes common
 * to every item, the parameter values, the owning root handle and GUID, and two change events,
 * while three sealed-in-practice subclasses differ in how they locate and load a library.
 * Unmanaged and converted items are identified by a file path, and converted items also carry a
 * converter factory GUID; managed items carry a name that is resolved on demand into a managed
 * library and repository. Loading always goes through the abstract TryLoad, which returns an
 * exception instead of throwing, and Load turns that result into a throw. Root handle and GUID
 * feed dependency lookup and managed resolution, and Clone implementations start from
 * CloneFromBase and then copy their own identity fields.
 */
using System;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Abstract base class of library items. Implements interfaces <see cref="ILibManItem5"/> and extended interfaces.
	/// </summary>
	public abstract partial class AbstractLibManItem : GenericObject2, ILibManItem5, IExtendedLibManItemAttributes5
	{
        #region serialized data

        /// <see cref ="IExtendedLibManItemAttributes3.Id" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "Id"),
            StorageDefaultValue(0L)]
		protected long _nId;

        /// <see cref ="IExtendedLibManItemAttributes3.Namespace" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
			DefaultSerialization(StorageName = "Namespace"),
            StorageDefaultValue(null),
            DefaultDuplication(DuplicationMethod.DontCopy)]
		protected string _stNamespace;

        /// <see cref ="IExtendedLibManItemAttributes3.SystemLibrary" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "SystemLibrary"),
            StorageDefaultValue(false)]
		protected bool _bSystemLibrary;

        /// <see cref ="IExtendedLibManItemAttributes3.HideWhenReferencedAsDependency" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "HideWhenReferencedAsDependency"),
            StorageDefaultValue(false)]
		protected bool _bHideWhenReferencedAsDependency;

        /// <see cref ="IExtendedLibManItemAttributes2.QualifiedOnly" />
        [	StorageVersion(VersionAdded = "3.5.3.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "QualifiedOnly"),
            StorageDefaultValue(false)]
		protected bool _bQualifiedOnly;

        /// <see cref ="IExtendedLibManItemAttributes.PublishSymbolsInContainer" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "PublishSymbolsInContainer"),
            StorageDefaultValue(true)]
		protected bool _bPublishSymbolsInContainer = true;

        /// <see cref ="IExtendedLibManItemAttributes5.LinkAllContent" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "LinkAllContent"),
            StorageDefaultValue(false)]
		protected bool _bLinkAllContent;

        /// <see cref ="AbstractLibManItem.ParameterInfo" />
        [StorageVersion(VersionAdded="3.4.0.0"),
         DefaultDuplication(DuplicationMethod.CreateNew),
         DefaultSerialization(StorageName = "Params")]
        protected ParameterInfo[] ParametersToSerialize
        {
            // Flattens the parameter dictionary into one ParameterInfo per entry, in the
            // dictionary's key enumeration order, so it can be stored under "Params".
            get
            {
                // A null dictionary yields null rather than an empty array, so a later set
                // restores the null state instead of creating an empty dictionary.
                if (_dicParams == null)
                {
                    return null;
                }
                // Keys are copied out first so the loop can index both arrays by the same position
                // while reading each value from the dictionary.
                string[] arkeys = new string[_dicParams.Keys.Count];
                ParameterInfo[] param = new ParameterInfo[_dicParams.Keys.Count];
                _dicParams.Keys.CopyTo(arkeys, 0);
                for (int i = 0; i < arkeys.Length; i++)
                {
                    param[i] = new ParameterInfo(arkeys[i], _dicParams[arkeys[i]]);
                }
                return param;
            }
            set
            {
                // Assigning null clears the parameters entirely; GetParameterValues later
                // recreates an empty dictionary on demand.
                if (value == null)
                {
                    _dicParams = null;
                    return;
                }
                // A fresh dictionary is always built, so the array passed in is not kept; on
                // duplicate names the later entry wins, e.g. [("A",x),("A",y)] leaves A mapped to
                // y.
                _dicParams = new Dictionary<string, IExpression>();
                foreach (ParameterInfo param in value)
                {
                    _dicParams[param._stName] = param._exp;
                }
            }
        }

        /// <see cref="IExtendedLibManItemAttributes1.Optional"/>
        [StorageVersion(VersionAdded="3.5.5.0"),
         DefaultDuplication(DuplicationMethod.DontCopy),
         DefaultSerialization(StorageName="Optional"),
         StorageDefaultValue(false)]
        public bool Optional{ get; set; }
        #endregion

        #region private data

        #endregion

        #region helper methods

        /// <summary>
        /// Filters values during deserialization: a value named "Dummy" is dropped here and every
        /// other name is passed to the base implementation.
        /// </summary>
        public override void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
        {
            if (stValueName == "Dummy")
            {  /// ReadObject of the old Null Object causes error messages here.
               /// This Hack avoids these messages.
                return;
            }
            base.SetSerializableValue(stValueName, value, reporter);
        }
        #endregion

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public AbstractLibManItem()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nId">unique id</param>
        public AbstractLibManItem(long nId)
        {
            // Only the id is set; the namespace stays null here and is filled in by the derived
            // constructors.
            _nId = nId;
        }

        #endregion

        #region public methods

        /// <see cref="ILibManItem3.Name" />
        public abstract string Name
        {
            get;
        }

        /// <see cref="ILibManItem3.Path" />
        public abstract string Path
        {
            get;
        }

        /// <see cref="ILibManItem2.Load" />
        public void Load()
        {
            // Uses a null resolution context.
            Load(null);
        }

        /// <see cref="ILibManItem5.Load" />
        public void Load( ILibraryResolutionContext ctx )
        {
            // TryLoad signals failure by returning the exception; a null result means the load
            // succeeded and nothing is thrown.
            Exception exc = TryLoad(ctx);
            if (exc != null)
            {
                throw exc;
            }
        }

        /// <see cref="ILibManItem4.TryLoad" />
        public Exception TryLoad()
        {
            // Same as TryLoad with a null resolution context.
            return TryLoad(null);
        }

        /// <see cref="ILibManItem4.TryLoad" />
        public abstract Exception TryLoad(ILibraryResolutionContext ctx);

        /// <summary>
        /// Clone
        /// </summary>
        /// <param name="ctx">Resolution conext or <c>null</c></param>
        public abstract object Clone(ILibraryResolutionContext ctx);

        /// <see cref="ILibManItem3.FileReference" />
        public IFileReference FileReference
        {
            get
            {
                // Path can be null, for a managed item that has not resolved to an installed
                // library, and then no file reference is requested.
                if (Path == null)
                {
                    return null;
                }
                // Turns the path into a file reference through the environment's library loader.
                return APEnvironment.LibraryLoader.GetFileReference(Path);
            }
        }

        /// <see cref="ILibManItem4.GetDependencies" />
        public ILibManItem[] GetDependencies()
        {
            return GetDependencies(null);
        }

        /// <see cref="ILibManItem5.GetDependencies" />
        public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx)
        {
            // An item without a path reports no dependencies as an empty array, never null.
            if (Path == null)
            {
                return new ILibManItem[0];
            }
            // The root handle and GUID are passed along so dependencies are looked up for the
            // owning library manager object; they are -1 and Guid.Empty while the item is not
            // attached.
            return APEnvironment.LibraryLoader.GetDependencies(ctx, Path, _nRootLibManProjectHandle, _rootLibManObjectGuid);
        }

        /// <see cref ="IExtendedLibManItemAttributes.Id" />
        public long Id
        {
            get
            {
                return _nId;
            }
        }

        /// <see cref ="IExtendedLibManItemAttributes.Namespace" />
        public string Namespace
        {
            get
            {
                return _stNamespace;
            }
            set
            {
                // Only this setter forbids null; the field itself can still be null after the
                // default constructor or after deserialization with the stored default.
                if( value == null )
                {
                    throw new ArgumentNullException();
                }
                // Changed is raised only when the value really changes; assigning the current
                // value again is silent, and the other flag setters below follow the same rule.
                if( value != _stNamespace )
                {
                    _stNamespace = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Releases managed resources
        /// </summary>
        public void Release()
        {
            // empty here
        }

        /// <see cref ="IExtendedLibManItemAttributes.SystemLibrary" />
        public bool SystemLibrary
        {
            get
            {
                return _bSystemLibrary;
            }
            set
            {
                if( value != _bSystemLibrary )
                {
                    _bSystemLibrary = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <see cref ="IExtendedLibManItemAttributes5.LinkAllContent" />
        public bool LinkAllContent
        {
            get
            {
                return _bLinkAllContent;
            }
            set
            {
                if( value != _bLinkAllContent )
                {
                    _bLinkAllContent = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Changed" /> event.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" /></param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The delegate field stays null until the first subscriber is added, so nothing is
            // invoked without subscribers.
            if( _ehChanged != null )
            {
                _ehChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ContentChanged" /> event.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" /></param>
        protected virtual void OnContentChanged(EventArgs e)
        {
            // Same null guard as OnChanged, for the content event.
            if( _ehContentChanged != null )
            {
                _ehContentChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raised when a property of the library item has been changed. Uses weak event handling.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                // The combined result replaces the field, so the delegate object is reassigned on
                // every add.
                _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value);
            }
            remove
            {
                // Removing also reassigns the field with the result of the remove call.
                _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value);
            }
        }

        /// <summary>
        /// Raised when the content of the library item (including the content of all libraries included in a managed library item) has been changed. Uses weak event handling.
        /// </summary>
        public event EventHandler ContentChanged
        {
            add
            {
                _ehContentChanged = WeakMulticastDelegate.CombineUnique(_ehContentChanged, value);
            }
            remove
            {
                _ehContentChanged = WeakMulticastDelegate.Remove(_ehContentChanged, value);
            }
        }

        /// <summary>
        /// Lets other classes in the assembly raise ContentChanged, since OnContentChanged is only
        /// reachable from derived classes.
        /// </summary>
        internal void RaiseContentChanged()
        {
            // Always passes EventArgs.Empty.
            OnContentChanged(EventArgs.Empty);
        }

        /// <see cref ="IExtendedLibManItemAttributes3.HideWhenReferencedAsDependency" />
        public bool HideWhenReferencedAsDependency
        {
            get
            {
                return _bHideWhenReferencedAsDependency;
            }
            set
            {
                if( value != _bHideWhenReferencedAsDependency )
                {
                    _bHideWhenReferencedAsDependency = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <see cref ="IExtendedLibManItemAttributes.PublishSymbolsInContainer" />
        public bool PublishSymbolsInContainer
        {
            get
            {
                return _bPublishSymbolsInContainer;
            }
            set
            {
                if( value != _bPublishSymbolsInContainer )
                {
                    _bPublishSymbolsInContainer = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <see cref ="IExtendedLibManItemAttributes2.QualifiedOnly" />
        public bool QualifiedOnly
        {
            get
            {
                return _bQualifiedOnly;
            }
            set
            {
                if( value != _bQualifiedOnly )
                {
                    _bQualifiedOnly = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles of the top-level LibMan object and the LibMan object currently processed (mainly for parameter resolution)
        /// </summary>
		public int RootLibManProjectHandle
		{
			get
			{
				return _nRootLibManProjectHandle;
			}
			set
			{
				// An item may be attached (from -1 to a handle), detached (back to -1) or given
				// its current handle again; only a direct switch between two different real
				// handles throws, e.g. 5 to 7 throws while 5 to -1 and then to 7 succeeds.
				if (_nRootLibManProjectHandle != -1 && value != -1 && value != _nRootLibManProjectHandle)
				{
					throw new InvalidOperationException("This item already belongs to another library manager object.");
				}
				// Reached whenever the guard above passes, so setting -1 always detaches.
				_nRootLibManProjectHandle = value;
			}
		}

        /// <summary>
        /// Handles of the top-level LibMan object and the LibMan object currently processed (mainly for parameter resolution)
        /// </summary>
		public Guid RootLibManObjectGuid
		{
			get
			{
				return _rootLibManObjectGuid;
			}
			set
			{
				// Same attach rule as the handle, with Guid.Empty playing the role of -1.
				if (_rootLibManObjectGuid != Guid.Empty && value != Guid.Empty && value != _rootLibManObjectGuid)
				{
					throw new InvalidOperationException("This item already belongs to another library manager object.");
				}
				_rootLibManObjectGuid = value;
			}
		}

		/// <summary>
        /// Gets a dictionary of parameters/initial values. These initial values can be changed.
		/// </summary>
        /// <returns>Empty dictionary if there are no parameters</returns>
        public Dictionary<string, IExpression> GetParameterValues()
        {
            // Uses a null resolution context.
            return GetParameterValues(null);
        }

        /// <inherit-doc/>
        public virtual Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
        {
            // The dictionary is created lazily and the live field is returned, so edits made by
            // the caller change the parameters that are serialized.
            if (_dicParams == null)
            {
                _dicParams = new Dictionary<string, IExpression>();
            }
            // Scans every library context loaded in the language model and keeps those whose path
            // matches this item's Name, ignoring case.
            IPreCompileContext[] libctx = APEnvironment.LanguageModelMgr.LibraryContexts;
            foreach (IPreCompileContext lib in libctx)
            {
                if (string.Equals(lib.LibraryPath, Name, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (ISignature s in lib.GVLSignatures)
                    {
                        // Only GVL signatures marked with the parameter-list attribute contribute
                        // parameters.
                        if (s.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
                        {
                            foreach (IVariable vParam in s.All)
                            {
                                // Existing entries are kept, so values already set or deserialized
                                // take precedence over the declared initial values; only names not
                                // yet present get the declaration's initial value.
                                if (!_dicParams.ContainsKey(vParam.Name))
                                {
                                    _dicParams[vParam.Name] = vParam.Initial;
                                }
                            }
                        }
                    }
                }
            }
            // Returns the shared field, not a copy.
            return _dicParams;
        }

        #endregion

        #region private/internal methods

        /// <summary>
        /// To be called from Clone() implementations. Clones the common properties from the base class including those managed by IPlaceholderLibManItem and IExtendedLibManItemAttributes. Not part of the
        /// interface IGenericObject
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="ctx">Resolution conext or <c>null</c></param>
        protected void CloneFromBase(AbstractLibManItem source, ILibraryResolutionContext ctx)
        {
            // Copies every serialized base attribute; the root handle and GUID are not copied, so
            // the new item starts unattached with -1 and Guid.Empty.
            _nId = source._nId;
            _stNamespace = source._stNamespace;
            _bSystemLibrary = source._bSystemLibrary;
            _bHideWhenReferencedAsDependency = source._bHideWhenReferencedAsDependency;
            _bPublishSymbolsInContainer = source._bPublishSymbolsInContainer;
            _bLinkAllContent = source._bLinkAllContent;
            _bQualifiedOnly = source._bQualifiedOnly;
            // Optional goes through its auto-property because it has no explicit backing field.
            Optional = source.Optional;
            // The getter already builds a new array of fresh ParameterInfo objects from the source
            // dictionary.
            ParameterInfo[] srcParams = source.ParametersToSerialize;
            // Each parameter is copied into a new entry so the copy's dictionary is independent of
            // the source dictionary; a null source stays null.
            ParameterInfo[] params2Set = srcParams != null ? new ParameterInfo[srcParams.Length] : null;
            if (srcParams != null && params2Set != null)
            {
                for (int i = 0; i < srcParams.Length; i++)
                {
                    // Each entry gets a new ParameterInfo, but the name string and the IExpression
                    // reference are the same objects the source holds.
                    params2Set[i] = new ParameterInfo(srcParams[i]._stName, srcParams[i]._exp);
                }
            }
            // The setter turns the array into a new dictionary for this instance, or leaves it
            // null when the source had none.
            ParametersToSerialize = params2Set;
        }
        #endregion

        #region weak event management

        /// <summary>
        /// Storage behind the custom Changed and ContentChanged accessors, null until a handler is
        /// added.
        /// </summary>
        private WeakMulticastDelegate _ehChanged;
        private WeakMulticastDelegate _ehContentChanged;

        #endregion

        /// <summary>
		/// Container for serializing/deserializing parameters of a managed library item
		/// </summary>
        [TypeGuid("{E38DB981-1FBE-4d68-B5B0-D55CA6086DAA}")]
		[StorageVersion(VersionAdded = "3.4.0.0")]
		public class ParameterInfo: GenericObject2
		{
			#region Serialized data
			/// <summary>
			/// The parameter name
			/// </summary>
			[StorageVersion(VersionAdded="3.4.0.0")]
			[DefaultSerialization(StorageName = "Name")]
			[DefaultDuplication(DuplicationMethod.DontCopy)]
			internal string _stName;

			/// <summary>
			/// The value of the expression assigned to the parameter
			/// </summary>
			[StorageVersion(VersionAdded="3.4.0.0")]
			[DefaultSerialization(StorageName = "Exp")]
			[DefaultDuplication(DuplicationMethod.DontCopy)]
			internal IExpression _exp;

			#endregion
			#region Public methods

			/// <summary>
			/// Default constructor
			/// </summary>
			public ParameterInfo()
			{
			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="stName">The parameter name</param>
			/// <param name="exp">The value</param>
			public ParameterInfo(string stName, IExpression exp)
			{
				// Stores both values as given, without null checks.
				_stName = stName;
				_exp = exp;
			}
			#endregion

		}

        #region protected data

		/// <summary>
		/// The parameter values/initial values
		/// </summary>
		protected Dictionary<string, IExpression> _dicParams;

		/// <summary>
		/// Handle of the LibMan object that references this item (through one or more intermediat LibMan objects), or -1 if the item is not referenced at all
		/// </summary>
        protected int _nRootLibManProjectHandle = -1;

		/// <summary>
		/// GUID of the LibMan object that references this item (through one or more intermediat LibMan objects), or Guid.Empty if the item is not referenced at all
		/// </summary>
        protected Guid _rootLibManObjectGuid = Guid.Empty;

        #endregion
    }

    /// <summary>
    /// Implementation of an unmanaged library item.
    /// </summary>
    [TypeGuid("{FF910511-81E3-46ee-95DB-83E79AADB1D0}")]
    [StorageVersion(VersionAdded = "3.3.0.0")]
    public class UnmanagedLibManItem : AbstractLibManItem, IUnmanagedLibManItem
    {
        #region serialized data
        
        /// <see cref ="IUnmanagedLibManItem.Path" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "Path")]
		private string _stPath;
        #endregion

        #region helper methods
        #endregion

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public UnmanagedLibManItem()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nId">unique id</param>
        /// <param name="stPath">path</param>
        public UnmanagedLibManItem(long nId, string stPath)
			: base(nId)
        {
            // A path is required for this constructor; the default constructor leaves it null for
            // deserialization and cloning.
            if( stPath == null )
            {
                throw new ArgumentNullException("stPath");
            }

            _stPath = stPath;
			// The initial namespace comes from the file name without extension made into an
			// identifier, e.g. a path ending in "Util.lib" starts from "Util".
			_stNamespace = Common.MakeValidIdentifier(System.IO.Path.GetFileNameWithoutExtension(stPath));
        }
        #endregion

        #region public methods

        /// <see cref="ILibManItem3.Path" />
        public override string Path
        {
            get
            {
                // Returns the stored path unchanged, null after the default constructor until
                // deserialized or cloned.
                return _stPath;
            }
        }

		/// <see cref="ILibManItem3.Name" />
		public override string Name
		{
			get
			{
				// For this item the name is the full path, so the base GetParameterValues matches
				// library contexts against that path.
				return Path;
			}
		}

        /// <see cref="AbstractLibManItem.TryLoad(ILibraryResolutionContext)" />
        public override Exception TryLoad(ILibraryResolutionContext ctx)
        {
            // Loads by path alone; the resolution context is not used for unmanaged items.
            return APEnvironment.LibraryLoader.TryLoadLibrary(Path);
        }

        #region compare

        /// <see cref ="Object.Equals" />
        public override bool Equals(object obj)
        {
            UnmanagedLibManItem other = obj as UnmanagedLibManItem;
            if( other == null )
            {
                return false;
            }
            // Identity is the path compared ordinally ignoring case; id, namespace and flags do
            // not take part.
            return string.Compare(Path, other.Path, StringComparison.OrdinalIgnoreCase) == 0;
        }
        #endregion

        #region string conversion

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Uses the same case-insensitive ordinal comparer as Equals, so items that compare
            // equal produce equal hash codes.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPath);
        }

        /// <see cref="Object.ToString"/>
        public override string ToString()
        {
            // Displays only the file name without directory or extension.
            return System.IO.Path.GetFileNameWithoutExtension(_stPath);
        }
        #endregion
        #region cloning

        /// <see cref ="IGenericObject.Clone" />
        public override object Clone(ILibraryResolutionContext ctx)
        {
            // The default constructor is used so no namespace is derived here; CloneFromBase
            // copies the source namespace, and the path is set last.
            UnmanagedLibManItem newinst = new UnmanagedLibManItem();
            newinst.CloneFromBase(this, ctx);
            newinst._stPath = _stPath;
            return newinst;
        }
        #endregion

        #endregion
    }

	/// <summary>
	/// Library item for converted libraries. Not publicly instantiable
	/// </summary>
    [StorageVersion(VersionAdded = "3.3.0.0")]
    [TypeGuid("{2C77E159-3DAD-4af4-9F01-4BE543ACB298}")]
	public class ConvertedLibManItem : AbstractLibManItem, IConvertedLibManItem
	{
		#region serialized data
        /// <see cref ="IUnmanagedLibManItem.Path" />
        [	StorageVersion(VersionAdded = "3.3.0.0"),
            DefaultDuplication(DuplicationMethod.DontCopy),
			DefaultSerialization(StorageName = "Path")]
		private string _stPath;

		/// <see cref="IConvertedLibManItem.ProjectConverterFactoryGuid" />
		[ StorageVersion(VersionAdded = "3.3.0.0"),
		  DefaultDuplication(DuplicationMethod.DontCopy),
		  DefaultSerialization(StorageName = "Converter")]
		private Guid _projectConverterFactoryGuid;

		#endregion

		#region constructors

		/// <summary>
		/// Default constructor. Does nothing but used by other public classes that derive from <see cref="ConvertedLibManItem"/>
		/// </summary>
		public ConvertedLibManItem()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="nId">unique id</param>
		/// <param name="stPath">path</param>
		/// <param name="projectConverterFactoryGuid">GUID of the <see cref="IProjectConverterFactory"/> that created this instance</param>
		public ConvertedLibManItem(long nId, string stPath, Guid projectConverterFactoryGuid)
			: base(nId)
		{
			// A path is required here, as for unmanaged items.
			if (stPath == null)
			{
				throw new ArgumentNullException("stPath");
			}

			_stPath = stPath;
			// Kept so a later load can be routed to the same converter factory.
			_projectConverterFactoryGuid = projectConverterFactoryGuid;
			// Initial namespace is derived from the file name, the same way as for unmanaged
			// items.
			_stNamespace = Common.MakeValidIdentifier(System.IO.Path.GetFileNameWithoutExtension(stPath));
		}

		#endregion

		#region public methods

		/// <see cref="IConvertedLibManItem.ProjectConverterFactoryGuid" />
		public Guid ProjectConverterFactoryGuid
		{
			get
			{
				return _projectConverterFactoryGuid;
			}
		}

		/// <see cref="ILibManItem3.Path" />
		public override string Path
		{
			get
			{
				return _stPath;
			}
		}

		/// <see cref="ILibManItem3.Name" />
		public override string Name
		{
			get
			{
				// Name is the full path, as for unmanaged items.
				return Path;
			}
		}

		/// <see cref="AbstractLibManItem.TryLoad(ILibraryResolutionContext)" />
		public override Exception TryLoad(ILibraryResolutionContext ctx)
		{
			// Differs from the unmanaged load only in passing the converter factory GUID to the
			// loader.
			return APEnvironment.LibraryLoader.TryLoadLibrary(Path, ProjectConverterFactoryGuid);
		}

		#region compare

		/// <see cref ="Object.Equals" />
		public override bool Equals(object obj)
		{
			ConvertedLibManItem other = obj as ConvertedLibManItem;
			if (other == null)
			{
				return false;
			}
			// Only the path decides equality, ignoring case; two converted items with the same
			// path but different converters compare equal.
			return string.Compare(Path, other.Path, StringComparison.OrdinalIgnoreCase) == 0;
		}
		#endregion

		#region string conversion

		/// <see cref="Object.GetHashCode"/>
		public override int GetHashCode()
		{
			// Hashes the path with the same comparer Equals uses.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPath);
		}

		/// <see cref="Object.ToString"/>
		public override string ToString()
		{
			return System.IO.Path.GetFileNameWithoutExtension(_stPath);
		}
		#endregion
		#region cloning

		/// <summary>
		/// Clone
		/// </summary>
		/// <param name="ctx">Resolution conext or <c>null</c></param>
		public override object Clone(ILibraryResolutionContext ctx)
		{
			// Copies base attributes, then the path and the converter GUID, so the clone loads
			// through the same converter.
			ConvertedLibManItem newinst = new ConvertedLibManItem();
			newinst.CloneFromBase(this, ctx);
			newinst._stPath = _stPath;
			newinst._projectConverterFactoryGuid = _projectConverterFactoryGuid;
			return newinst;
		}
		#endregion

		#endregion
	}

    /// <summary>
    /// Implementation of a managed library item.
    /// </summary>
    [StorageVersion(VersionAdded = "3.3.0.0")]
    [TypeGuid("{51A11660-6C0D-4598-8C08-419C5845EA1F}")]
    public class ManagedLibManItem : AbstractLibManItem, IManagedLibManItem2
    {
        #region serialized data

        /// <see cref="IManagedLibManItem.Name" />
        [ StorageVersion(VersionAdded = "3.3.0.0"),
		  DefaultDuplication(DuplicationMethod.DontCopy),
          DefaultSerialization(StorageName = "Name")]
        private string _stName;

        #endregion

        #region private data

        /// <summary>
        /// Resolution string from the last Resolve call; Resolve compares against it to skip
        /// repeated library lookups.
        /// </summary>
        private string _stEffectiveResolution;

        /// <summary>
        /// Library found for the cached resolution string, or null when nothing matched or the
        /// string was null or empty.
        /// </summary>
        private IManagedLibrary _effectiveResolution;

        /// <summary>
        /// Repository that FindLibrary reported for the library; Path uses it to obtain the file
        /// path.
        /// </summary>
        private IManagedLibraryRepository _effectiveRepos;

        /// <summary>
        /// Set when the last TryLoad could not resolve or locate the library, and cleared once a
        /// later load succeeds; a change of this flag raises ContentChanged.
        /// </summary>
        bool _bNotInstalled; 

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ManagedLibManItem()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nId">unique id</param>
        /// <param name="stName">managed library name</param>
        public ManagedLibManItem(long nId, string stName)
            : base(nId)
        {
            // A name is required here; the default constructor skips both this check and the
            // resolution below.
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _stName = stName;
            // Fallback namespace derived from the name, kept when resolution finds no library.
            _stNamespace = Common.MakeValidIdentifier(stName);
            // Resolves at construction time, while the root handle is still -1 and the GUID empty,
            // because they can only be set after construction.
            Resolve(null);
            if (_effectiveResolution != null)
            {
                // When a library is found, its default namespace replaces the fallback derived
                // from the name.
                _stNamespace = Common.GetDefaultNamespace(_effectiveResolution);
            }
        }
        #endregion

        #region public methods

        /// <see cref="IManagedLibManItem.Name" />
        public override string Name
        {
            get
            {
                return _stName;
            }
        }

        /// <see cref="ILibManItem3.Path" />
        public override string Path
        {
            get
            {
                // A path exists only after Resolve found both a library and its repository;
                // otherwise null, which makes FileReference null and dependencies empty.
                if (_effectiveResolution != null && _effectiveRepos != null)
                {
                    if (_effectiveRepos is IManagedLibraryRepository2)
                    {
                        // Repositories implementing the second interface supply the path
                        // themselves; others fall back to the managed library manager singleton.
                        return ((IManagedLibraryRepository2)_effectiveRepos).GetFilePath(_effectiveResolution);
                    }
                    else
                    {
                        return ManagedLibraryManager.Singleton.GetFilePath(_effectiveResolution);
                    }
                }
                return null;
            }
        }
        #endregion

        #region public methods overriden

        /// <see cref="AbstractLibManItem.TryLoad(ILibraryResolutionContext)" />
        public override Exception TryLoad( ILibraryResolutionContext ctx )
        {
            // Previous library and flag are saved so the finally block can detect a change and
            // raise ContentChanged.
            IManagedLibrary bak = _effectiveResolution;
            bool notInstalledBak = _bNotInstalled;
            // Re-resolves with the given context before loading, so a changed mapping or newly
            // installed version is picked up.
            string effRes = Resolve(ctx);
            try
            {
                // No resolution string at all: the name could not be resolved, so a not-resolved
                // exception is returned and the item is marked not installed.
                if (effRes == null)
                {
                    _bNotInstalled = true;
                    return new PlaceholderLibraryNotResolvedException(_stName);
                }
                // A resolution string exists but no library or file path was found: the library is
                // treated as not installed and the exception carries the resolution string.
                if ((_effectiveResolution == null) || (Path == null))
                {
                    _bNotInstalled = true;
                    return new ManagedLibraryNotInstalledException(effRes);
                }
                // Loads the resolved library from its file path; a failure from the loader is
                // returned unchanged and leaves the flag as it was.
                Exception result = APEnvironment.LibraryLoader.TryLoadLibrary(_effectiveResolution, Path, null, false);
                if (result != null) 
                {
                    return result;
                }

                // A successful load after a not-installed state clears the flag and asks the
                // engine to rebuild the language model for the owning root.
                if (_bNotInstalled)
                {
                    try
                    {
                        _bNotInstalled = false;
                        APEnvironment.Engine.UpdateLanguageModel(_nRootLibManProjectHandle, _rootLibManObjectGuid);
                    }
                    catch
                    {
                        // If the rebuild throws, the flag is restored and the exception is
                        // swallowed; TryLoad still returns null.
                        _bNotInstalled = true;
                    }
                }
                return null;
            }
            finally
            {
                // ContentChanged can be called also when the library info has changed (e.q. new version)
                // this triggers a update of the language model.
                if (_effectiveResolution != null && bak != null && _effectiveResolution.DisplayName != bak.DisplayName)
                {
                    // Fires when both the old and new libraries exist and their display names
                    // differ, meaning the resolution moved to another library.
                    OnContentChanged(EventArgs.Empty);
                }
                else if (_bNotInstalled != notInstalledBak)
                {
                    // Otherwise fires only when the not-installed flag flipped, e.g. from false to
                    // true after the library was not found.
                    OnContentChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Maps the item's name to a resolution string using the root handle and GUID, and
        /// refreshes the cached library only when needed; the out values of the resolver call are
        /// not used here.
        /// </summary>
        private string Resolve(ILibraryResolutionContext ctx)
        {
            string placeholderDefResolution;
            bool bNoUpdate;
			string newEffectiveResolution = Common.ResolvePlaceholderLibrary(ctx, _nRootLibManProjectHandle, _rootLibManObjectGuid, _stName, _stName, false, MappingResolution.TypeGuid, out placeholderDefResolution, out bNoUpdate);
            // Looks up again when the string changed, when no library is cached yet, or when the
            // string contains an asterisk; otherwise the cached library and repository are kept.
            if (newEffectiveResolution != _stEffectiveResolution || _effectiveResolution == null || (newEffectiveResolution != null && (newEffectiveResolution.Contains("*"))))
            {
                if (!String.IsNullOrEmpty(newEffectiveResolution))
                {
                    // FindLibrary returns the library and sets the repository through its out
                    // parameter; either may come back null.
                    _effectiveResolution = ManagedLibraryManager.Singleton.FindLibrary(ctx, newEffectiveResolution, out _effectiveRepos);
                }
                else
                {
                    // A null or empty resolution clears both cached values, so Path becomes null.
                    _effectiveResolution = null;
                    _effectiveRepos = null;
                }
                // After either branch the cached string equals the new result, so the return value
                // is always the current resolution.
                _stEffectiveResolution = newEffectiveResolution;
            }
            return _stEffectiveResolution;
        }

        #region compare

        /// <see cref ="Object.Equals" />
        public override bool Equals(object obj)
        {
            ManagedLibManItem other = obj as ManagedLibManItem;
            if (other == null)
            {
                return false;
            }
            // Managed items are equal when their names match ignoring case, whatever they
            // currently resolve to.
            return string.Equals(_stName, other._stName, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region string conversion

        /// <see cref="Object.GetHashCode"/>
        public override int GetHashCode()
        {
            // Hashes the name with the same comparer Equals uses.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(_stName);
        }

        /// <see cref="Object.ToString"/>
        public override string ToString()
        {
            // Shows the resolved string, which is null until a resolution succeeded.
            return _stEffectiveResolution;
        }
        #endregion

        #region managed library item methods

        /// <see cref="IManagedLibManItem2.ManagedLibrary" />
        public IManagedLibrary ManagedLibrary
        {
            get
            {
                // Resolves with a null context on every access.
                return GetManagedLibrary(null);
            }
        }

        /// <see cref="IManagedLibManItem2.GetManagedLibrary" />
        public IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx)
        {
            // Resolve runs on each call, so the returned library reflects the current mapping for
            // the given context.
            Resolve(ctx);
            return _effectiveResolution;
        }

        /// <see cref="AbstractLibManItem.GetParameterValues" />
        public override Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx)
        {
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)) // Lib manager without boxing
            {
                // Older compiler versions use the base lookup, which matches library contexts
                // against the item's name.
                return base.GetParameterValues(ctx);
            }
            Resolve(ctx);
            // With no resolved library a new empty dictionary is returned and the stored
            // parameters are neither created nor changed.
            if (_effectiveResolution == null)
            {
                return new Dictionary<string, IExpression>();
            }
            if (_dicParams == null)
            {
                // Otherwise the stored dictionary is created lazily and returned live, as in the
                // base version.
                _dicParams = new Dictionary<string, IExpression>();
            }
            IPreCompileContext[] libctx = APEnvironment.LanguageModelMgr.LibraryContexts;
            foreach (IPreCompileContext lib in libctx)
            {
                // Library contexts are matched by the resolved library's display name, ignoring
                // case, instead of by the item's name.
                if (string.Compare(lib.LibraryPath, _effectiveResolution.DisplayName, true) == 0)
                {
                    foreach (ISignature s in lib.GVLSignatures)
                    {
                        if (s.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
                        {
                            foreach (IVariable vParam in s.All)
                            {
                                // Existing values are kept; only parameters not yet present
                                // receive their declared initial values.
                                if (!_dicParams.ContainsKey(vParam.Name))
                                {
                                    _dicParams[vParam.Name] = vParam.Initial;
                                }
                            }
                        }
                    }
                }
            }
            return _dicParams;
        }
        #endregion
        #region cloning

        /// <see cref ="IGenericObject.Clone" />
        public override object Clone(ILibraryResolutionContext ctx)
        {
            // Only the base attributes and the name are copied; the default constructor does not
            // resolve, so the clone resolves on first use and starts without a root handle or
            // GUID.
            ManagedLibManItem newinst = new ManagedLibManItem();
            newinst.CloneFromBase(this, ctx);
            newinst._stName = _stName;
            return newinst;
        }
        #endregion

        #endregion

    }
}

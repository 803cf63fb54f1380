/*
 * Keeps the ordered list of library items of one project object, persists it with a table of
 * placeholder redirections, and turns the list into a language model. Add, Insert and the Remove
 * methods subscribe to or unsubscribe from each item's change events, clear the id cache and raise
 * the weak ItemAdded and ItemRemoved events. Id lookups walk the items and their loaded
 * dependencies through CollectAllItemsById and cache the result in _idToItem.
 * GetAllLibraries(true), GetLibraryHierarchy and both language model methods walk the same list
 * with a context from CreateResolutionContext. The language model is built either as builder
 * objects or as an XML string, and both forms need MetaObject to be set first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject.ObjectGuids.Serialization;
using PELTELOR.ElreVia.LibManObject.ObjectGuids;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Storage;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// This is the LibManObject plugin's object implementation.
	/// </summary>
	[TypeGuid("{adb5cb65-8e1d-4a00-b70a-375ea27582f3}")]
	[StorageVersion("3.3.0.0")]
	public partial class LibManObject : GenericObject2, ILibManObject7, ILibManObject6, ILibManObject5, ILibManObject4, ILibManObject3, ILibManObject2, ILibManObject, IEnumerable, ILanguageModelProvider2, ILanguageModelProvider, IPlaceholderRedirection, IDisposable, IHasLocalizedDisplayName, IMergeableObject, IObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, IStructuredLanguageModelProvider
	{
		/// <summary>
		/// Lazy cache from item id to item, covering top-level items and their loaded dependencies.
		/// Find builds it, and Add, Insert, every Remove and each item content change set it back
		/// to null so the next Find rebuilds it.
		/// </summary>
		private LDictionary<long, ILibManItem> _idToItem = null;

		/// <summary>
		/// Set through the MetaObject property. The language model methods throw while it is null,
		/// and AttachItem and DetachItem compare its project handle with the primary project before
		/// touching an item's root markers.
		/// </summary>
		private IMetaObject _metaObject;

		/// <summary>
		/// Set only at the end of Dispose. The collecting loops check it after each newly recorded
		/// item so that a walk still running stops once the object is disposed.
		/// </summary>
		private bool _bDisposed;

		/// <summary>
		/// Top-level library items in user order. Indexes, IndexOf results and the order of entries
		/// in the language model all follow this list. The list is stored under "Items" and copied
		/// deeply when the object is duplicated.
		/// </summary>
		[StorageSaveAsNonGenericCollection]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("Items")]
		private LList<ILibManItem> _items = new LList<ILibManItem>();

		/// <summary>
		/// Maps a placeholder name to the resolution chosen for it. It is stored and deep-copied
		/// with the object, and SetRedirectedPlaceholderResolution is its only writer in this
		/// class.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("PlaceholderRedirectionTable")]
		[StorageSaveAsNonGenericCollection]
		[StorageVersion("3.4.1.0")]
		private LDictionary<string, string> _placeholderRedirectionTable = new LDictionary<string, string>();

		public LibManObject()
		{
		}

		/// <summary>
		/// Creates a free-standing item with a new id and the library's display name as its name.
		/// The item is not added to the list; pass it to Add or Insert for that.
		/// </summary>
		public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary)
		{
			return new ManagedLibManItem(Common.CreateItemId(), managedLibrary.DisplayName);
		}

		public ILibManItem CreateUnmanagedLibManItem(string stPath)
		{
			return new UnmanagedLibManItem(Common.CreateItemId(), stPath);
		}

		public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid)
		{
			return new ConvertedLibManItem(Common.CreateItemId(), stPath, projectConverterFactoryGuid);
		}

		/// <summary>
		/// An id of -1 asks for a new id from Common.CreateItemId. Any other value is used as
		/// given, with no check that the id is unused here.
		/// </summary>
		public ILibManItem CreateManagedLibManItem(string stName, long nItemId)
		{
			if (nItemId == -1) nItemId = Common.CreateItemId();
			return new ManagedLibManItem(nItemId, stName);
		}

		public ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId)
		{
			if (nItemId == -1) nItemId = Common.CreateItemId();
			return new UnmanagedLibManItem(nItemId, stPath);
		}

		public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid, long nItemId) 
		{
			if (nItemId == -1) nItemId = Common.CreateItemId();
			return new ConvertedLibManItem(nItemId, stPath, projectConverterFactoryGuid);
		}

		/// <summary>
		/// Same -1 rule for the id. The default resolution is passed through unchanged to the new
		/// placeholder item.
		/// </summary>
		public ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId)
		{
			if (nItemId == -1) nItemId = Common.CreateItemId();
			return new PlaceholderLibManItem(nItemId, stPlaceholderName, stDefaultResolution);
		}

		#region IDisposable Members

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
			// Clear runs first, so every item is detached, reported through ItemRemoved and
			// released before _bDisposed becomes true.
			Dispose(true);
			GC.SuppressFinalize(this);
			_bDisposed = true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="bDisposing">
		/// If this parameter is true, Dispose is called to release any managed resources.
		/// Otherwise only unmanaged resources are freed.
		/// </param>
		void Dispose(bool bDisposing)
		{
			// Ignores bDisposing. Clearing item by item gives each item the full removal sequence,
			// including its ItemRemoved event.
			Clear();
		}

		#endregion

		#region ILibManObject Members

		/// <summary>
		/// Number of library items.
		/// </summary>
		public int Count
		{
			get { return _items.Count;}
		}

		/// <summary>
		/// An item by its (0-based) index.
		/// </summary>
		public  ILibManItem this[int nIndex]
		{
			get { return _items[nIndex];}
		}

		/// <summary>
		/// Find an item by its id. The item can also be a dependency
		/// of another item.
		/// </summary>
		public ILibManItem Find(long nItemId)
		{
			// A new resolution context is made on every call and is used to load items while
			// collecting them. Lookup has two passes: if the cache is null it is built first, and
			// if the id is still missing the cache is rebuilt once and searched again. For
			// example, a dependency that appears after its parent item loads is found on the
			// second pass. An unknown id therefore costs two full collection walks on a cold
			// cache.
			ILibraryResolutionContext ctx = CreateResolutionContext();
			if (_idToItem == null) 
			{
				LDictionary<long, ILibManItem> itemCollection = new LDictionary<long, ILibManItem>();
				CollectAllItemsById(ctx, itemCollection);
				_idToItem = new LDictionary<long, ILibManItem>();
				foreach (ILibManItem i in itemCollection.Values)
				{
					_idToItem[i.Id] = i;
				}
			}
			ILibManItem libManItem = null;
			_idToItem.TryGetValue(nItemId, out libManItem);
			if (libManItem == null)
			{
				_idToItem = new LDictionary<long, ILibManItem>();
				LDictionary<long, ILibManItem> itemCollection = new LDictionary<long, ILibManItem>();
				CollectAllItemsById(ctx, itemCollection);
				foreach (ILibManItem i in itemCollection.Values)
				{
					_idToItem[i.Id] = i;
				}
				_idToItem.TryGetValue(nItemId, out libManItem);
			}
			return libManItem;
		}

		/// <summary>
		/// Check whether there is an item with this id.
		/// </summary>
		public bool Contains(long nItemId)
		{
			// Goes through Find, so dependency ids also count. IndexOf(long) sees only top-level
			// items.
			return (Find(nItemId) != null);
		}

		/// <summary>
		/// Check whether item is member of this list.
		/// </summary>
		public bool Contains(ILibManItem item)
		{
			// Checks only the top-level list, not dependencies.
			return _items.Contains(item);
		}

		/// <summary>
		/// Index of item with this id.
		/// </summary>
		public int IndexOf(long nItemId)
		{
			// cannot use _idToItem which may be wrong
			for (int i = 0; i < _items.Count; i++)
			{
				// Returns the first top-level match. Dependencies are never searched here.
				if (_items[i].Id == nItemId)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Index of item with this name.
		/// </summary>
		public int IndexOf(string stName)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				// The invariant-culture, case-insensitive comparison makes "Util" and "UTIL" the
				// same name. Add and Insert rely on this to reject a second item with an equal
				// name.
				if (String.Equals(_items[i].Name, stName, StringComparison.InvariantCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Index of item.
		/// </summary>
		public int IndexOf(ILibManItem item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>
		/// Add a library item at the end of the list if the name is unique. 
		/// </summary>
		/// <returns>Index of the item. -1 if name is not unique.</returns>
		public int Add(ILibManItem item)
		{
			// If an item with an equal name already exists, its index is returned and nothing is
			// added or raised. A new item goes to the end, so with 3 items present it gets index
			// 3.
			if (item == null) throw new ArgumentNullException("item");
			int nIndex = IndexOf(item.Name);
			if (nIndex < 0)
			{
				nIndex = _items.Count;
				_items.Add(item);
				// The cache is dropped before attaching and raising ItemAdded, so a handler that
				// calls Find rebuilds the cache and can see the new item.
				_idToItem = null;
				AttachItem(item, false);
				OnItemAdded(new LibManItemEventArgs(item));
			}
			return nIndex;
		}

		/// <summary>
		/// Insert a library item at an index.
		/// </summary>
		public void Insert(int nIndex, ILibManItem item)
		{
			if (item == null) throw new ArgumentNullException("item");
			// A duplicate name is ignored without any signal to the caller. Otherwise the item
			// goes through the same cache, attach and event steps as in Add.
			if (IndexOf(item.Name) < 0)
			{
				_items.Insert(nIndex, item);
				_idToItem = null;
				AttachItem(item, false);
				OnItemAdded(new LibManItemEventArgs(item));
			}
		}

		/// <summary>
		/// Remove item with this id.
		/// </summary>
		public void Remove(long nItemId)
		{
			// Scans backwards and removes only the first match found from the end. The item is
			// detached before removal, and ItemRemoved is raised before Release, so handlers still
			// get a live item.
			for (int i=_items.Count-1; i>=0; i--)
			{
				ILibManItem item = _items[i];
				if (item.Id == nItemId)
				{
					DetachItem(item);
					_items.RemoveAt(i);
					_idToItem = null;
					OnItemRemoved(new LibManItemEventArgs(item));
					item.Release();
					break;
				}
			}
		}

		/// <summary>
		/// Remove item.
		/// </summary>
		public void Remove(ILibManItem item)
		{
			// No membership check is made: an item not in the list is still detached, reported
			// through ItemRemoved and released.
			if (item == null) throw new ArgumentNullException("item");
			DetachItem(item);
			_items.Remove(item);
			_idToItem = null;
			OnItemRemoved(new LibManItemEventArgs(item));
			item.Release();
		}

		/// <summary>
		/// Remove item by index.
		/// </summary>
		public void RemoveAt(int nIndex)
		{
			// Same order as the other removals: detach, remove, clear the cache, raise the event,
			// release.
			ILibManItem item = _items[nIndex];
			DetachItem(item);
			_items.RemoveAt(nIndex);
			_idToItem = null;
			OnItemRemoved(new LibManItemEventArgs(item));
			item.Release();
		}

		/// <summary>
		/// Remove all items.
		/// </summary>
		public void Clear()
		{
			while (Count > 0) RemoveAt(0);
		}

		/// <summary>
		/// With recursion, top-level items and all their dependencies are collected into a
		/// dictionary keyed by library display name, placeholder string, path or name. Two items
		/// with the same key yield one entry, and the array follows the dictionary's order. Without
		/// recursion, the result is a snapshot copy of the top-level list.
		/// </summary>
		public ILibManItem[] GetAllLibraries(bool bRecurse)
		{
			if (bRecurse)
			{
				ILibraryResolutionContext ctx = CreateResolutionContext();
				LDictionary<string, ILibManItem> items = new LDictionary<string, ILibManItem>();
				CollectAllItems(ctx, items);
				ILibManItem[] itemArray = new ILibManItem[items.Count];
				items.Values.CopyTo(itemArray, 0);
				return itemArray;
			}
			else
			{
				ILibManItem[] itemArray = new ILibManItem[_items.Count];
				_items.CopyTo(itemArray);
				return itemArray;
			}
		}

		#endregion

		#region IObject Members

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject"/>
		public override void AfterDeserialize()
		{
			// Re-subscribes to each restored item and, when this object belongs to the primary
			// project, sets the item's root project handle and object guid.
			base.AfterDeserialize();
			foreach (ILibManItem item in _items)
			{
				AttachItem(item, false);
			}
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject"/>
		public override void AfterClone()
		{
			// Attaches the duplicated items in the same way, so the clone receives their change
			// events.
			base.AfterClone();
			foreach (ILibManItem item in _items)
			{
				AttachItem(item, false);
			}
		}

		#endregion

		#region IMergeableObject Members

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IMergeableObject"/>
		public IObjectMerger CreateMerger(IObject obj)
		{
			// A merger is offered only when the other object is also an ILibManObject; otherwise
			// this returns null.
			ILibManObject libManObj = obj as ILibManObject;
			if (libManObj != null)
			{
				return new LibManObjectMerger();
			}
			else
			{
				return null;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Raises the <see cref="ItemAdded"/> event.
		/// </summary>
		protected virtual void OnItemAdded(LibManItemEventArgs e)
		{
			// The weak delegate is invoked with this object as sender and the given arguments.
			// Nothing happens if no handler was ever added.
			if (_ehItemAdded != null)
			{
				_ehItemAdded.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Weak multicast delegate for the <see cref="ItemAdded"/> event.
		/// </summary>
		WeakMulticastDelegate _ehItemAdded;

		/// <summary>
		/// Raises the <see cref="ItemRemoved"/> event.
		/// </summary>
		protected virtual void OnItemRemoved(LibManItemEventArgs e)
		{
			if (_ehItemRemoved != null)
			{
				_ehItemRemoved.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Weak multicast delegate for the <see cref="ItemRemoved"/> event.
		/// </summary>
		WeakMulticastDelegate _ehItemRemoved;

		/// <summary>
		/// Raises the <see cref="ItemChanged"/> event.
		/// </summary>
		protected virtual void OnItemChanged(LibManItemEventArgs e)
		{
			if (_ehItemChanged != null)
			{
				_ehItemChanged.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Weak multicast delegate for the <see cref="ItemChanged"/> event.
		/// </summary>
		WeakMulticastDelegate _ehItemChanged;

		/// <summary>
		/// Raises the <see cref="ItemContentChanged"/> event.
		/// </summary>
		protected virtual void OnItemContentChanged(LibManItemEventArgs e)
		{
			if (_ehItemContentChanged != null)
			{
				_ehItemContentChanged.Invoke(new object[] { this, e });
			}
		}

		/// <summary>
		/// Weak multicast delegate for the <see cref="ItemContentChanged"/> event.
		/// </summary>
		WeakMulticastDelegate _ehItemContentChanged;
		#endregion

		/// <see cref="ILibManObject.ItemAdded"/>.
		public event LibManItemEventHandler ItemAdded
		{
			// Handlers are combined and removed through WeakMulticastDelegate rather than a plain
			// multicast delegate. The same pattern is used for all four events.
			add	{ _ehItemAdded = WeakMulticastDelegate.CombineUnique(_ehItemAdded, value); }
			remove { _ehItemAdded = WeakMulticastDelegate.Remove(_ehItemAdded, value); }
		}

		/// <see cref="ILibManObject.ItemRemoved"/>.
		public event LibManItemEventHandler ItemRemoved
		{
			add	{ _ehItemRemoved = WeakMulticastDelegate.CombineUnique(_ehItemRemoved, value); }
			remove { _ehItemRemoved = WeakMulticastDelegate.Remove(_ehItemRemoved, value); }
		}

		/// <see cref="ILibManObject.ItemChanged"/>.
		public event LibManItemEventHandler ItemChanged
		{
			add	{ _ehItemChanged = WeakMulticastDelegate.CombineUnique(_ehItemChanged, value); }
			remove { _ehItemChanged = WeakMulticastDelegate.Remove(_ehItemChanged, value); }
		}

		/// <see cref="ILibManObject.ItemContentChanged"/>.
		public event LibManItemEventHandler ItemContentChanged
		{
			add	{ _ehItemContentChanged = WeakMulticastDelegate.CombineUnique(_ehItemContentChanged, value); }
			remove { _ehItemContentChanged = WeakMulticastDelegate.Remove(_ehItemContentChanged, value); }
		}

		#region IGenericObject Members

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IGenericObject"/>
		public int CheckRelationships(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects)
		{
			// Dereferences _metaObject, so it needs MetaObject to be set.
			return Common.CheckRelationships(_metaObject.ProjectHandle, parentObject, childObjects);
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IGenericObject"/>
		public bool CanRename
		{
			get {return false;}
		}
		#endregion
		
		#region IObject2 Members

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public Guid Namespace
		{
			get {return Guid.Empty;}
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public void HandleRenamed()
		{
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public string GetPositionText(long nPosition)
		{
			return null;
		}
	
		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public IMetaObject MetaObject
		{
			get {return _metaObject;}
			// Attaches with bOwnerOnly true, so change subscriptions made earlier are not doubled
			// and only the root markers are refreshed. Setting null changes no item, because
			// AttachItem skips the markers when _metaObject is null.
			set
			{
				_metaObject = value;
				foreach (ILibManItem item in _items)
				{
					AttachItem(item, true);
				}
			}
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public bool CheckName(string stName)
		{
			return true;
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get {return null;}
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get {return null;}
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) 
		{
			return null;
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// The project handle comes from the parent's meta object, else from the primary
			// project, else stays -1. A handle of -1 accepts any parent, so with no parent and no
			// primary project the result is true.
			int nParentHandle = -1;
			if (parentObject != null && parentObject.MetaObject != null)
			{
				nParentHandle = parentObject.MetaObject.ProjectHandle;
			}
			else if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				nParentHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			return (nParentHandle < 0 ||
				Common.AcceptsParentObject(nParentHandle, parentObject));
		}

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IObject2"/>
		public bool AcceptsTopLevel(int nProjectHandle)
		{
			// Asks the same check with a null parent for the given project.
			return Common.AcceptsParentObject(nProjectHandle, null);
		}

		#endregion

		#region ILanguageModelProvider

		/// <summary>
		/// Translate the item info obtained from ILibManItem5 into an <see cref="ExtendedLibManItemAttributes"/> object.
		/// </summary>
		private void GetLibManItemInfo(ILibManItem libmanItem, ILibraryResolutionContext ctx, out ExtendedLibManItemAttributes attributes, out Dictionary<string, IExpression> parameters)
		{
			// Parameter values come from the newest interface the item implements. ILibManItem4
			// resolves them with the context, ILibManItem3 without it, and other items yield null.
			attributes = ExtendedLibManItemAttributes.CreateFromItem(libmanItem);
			
			// Get specific parameters.
			if (libmanItem is ILibManItem4)
				parameters = ((ILibManItem4)libmanItem).GetParameterValues(ctx);
			else if (libmanItem is ILibManItem3)
				parameters = ((ILibManItem3)libmanItem).GetParameterValues();
			else
				parameters = null;
		}

		/// <summary>
		/// Translate the libman item as a <see cref="IPlaceholderLibManItem"/> into the previous tuple style.
		/// </summary>
		private void GetPlaceholderInfo(IPlaceholderLibManItem placeholder, ILibraryResolutionContext ctx, out string stName, out string stDefaultLibraryId, out string stNamespace, out Guid guidResolver, out ExtendedLibManItemAttributes attributes, out Dictionary<string, IExpression> parameters)
		{
			// Items that do not implement IPlaceholderLibManItem2 fall back to
			// PlaceholderResolution.TypeGuid as resolver.
			stName = placeholder.PlaceholderName;
			if (placeholder is IPlaceholderLibManItem2)
				guidResolver = ((IPlaceholderLibManItem2)placeholder).ResolverGuid;
			else
				guidResolver = PlaceholderResolution.TypeGuid;
			stNamespace = ((ILibManItem)placeholder).Namespace;
			stDefaultLibraryId = placeholder.DefaultResolution;
			GetLibManItemInfo(placeholder, ctx, out attributes, out parameters);
		}

		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0)) {
				return null;
			}
			
			if (_metaObject == null)
				throw new System.InvalidOperationException("This object does not belong to a meta object.");

			Guid guidPlcLogic = Guid.Empty;
			Guid guidApplication = Guid.Empty;

			bool unconditionalFixOfCDS39236 = Common.UnconditionalFixOfCDS39236();
			
			// An empty parent guid leaves both ids empty. A parent of PLC logic type fills
			// guidPlcLogic, an application parent fills guidApplication, and any other parent type
			// fills neither.
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				// Skip unsaved objects.
				IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				// Debug.Assert is compiled only into debug builds.
				Debug.Assert(parent != null);
				if (typeof(IPlcLogicObject).IsAssignableFrom(parent.ObjectType))
					guidPlcLogic = parent.ObjectGuid;
				else if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
					guidApplication = parent.ObjectGuid;
			}

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);
			// The library id stays empty unless the owning project is a library project.
			string stLibraryId = String.Empty;
			if (project.Library)
				stLibraryId = project.Id;
			
			
			ILanguageModel lm = lmbuilder.CreateLanguageModel(guidApplication, guidPlcLogic, _metaObject.ObjectGuid, stLibraryId);
			ILMLibraryList lmlibrarylist = lmbuilder.CreateLibraryList(_metaObject.ObjectGuid);
			lm.LMLibraryList = lmlibrarylist;

			
			// Only top-level items get entries; dependencies are not listed here.
			ILibManItem[] libs = GetAllLibraries(false);
			
			ILibraryResolutionContext ctx = CreateResolutionContext();

			// Each item is handled in one of three branches: a real placeholder, a managed item
			// mapped as a placeholder, or a loaded library. Any exception is swallowed and the
			// loop goes on with the next item.
			foreach (ILibManItem item in libs)
			{
				bool inSimulation = false;
				try {
					if (item is IPlaceholderLibManItem) {
						IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;
						string name;
						string defaultLibraryId;
						string stNamespace;
						Guid guidResolver;
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetPlaceholderInfo(placeholder, ctx, out name, out defaultLibraryId, out stNamespace, out guidResolver, out attributes, out parameters);
						ILMPlaceholderInfo phinfo = lmbuilder.CreateLibraryPlaceholder(name, defaultLibraryId, stNamespace, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, inSimulation, guidResolver);
						if (parameters != null) {
							ILibParameterTable npt = lmbuilder.CreateLibraryParameterTable();
							foreach (string paramName in parameters.Keys) {
								npt.AddParameter(paramName, parameters[paramName].ToString());
							}
							phinfo.ParamTable = npt;
						}
						if (phinfo.PlaceholderInfo is ILibraryPlaceholder2)
						{
							(phinfo.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						}
						if (phinfo.PlaceholderInfo is ILibraryPlaceholder3)
						{
							(phinfo.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;
						}
						lmlibrarylist.AddPlaceholderInfo(phinfo); 
					} else if (Common.TreatManagedLibManItemsAsPlaceholders && item is IManagedLibManItem) {
						String name = null;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) || unconditionalFixOfCDS39236)
						{
							IManagedLibrary lib = ((IManagedLibManItem)item).ManagedLibrary;
							if (lib != null) 
							{
								name = lib.DisplayName;
							}
						}
						if (name == null) {
							name = item.Name;
							if (name.Contains("*")) // compiler will fail with this character
							{
								IManagedLibraryRepository dummy;
								IManagedLibrary lib = ManagedLibraryManager.Singleton.FindLibrary(ctx, name, out dummy);
								if (lib != null) 
								{
									name = lib.DisplayName;
								}
							}
						}
						// The name doubles as the default library, and MappingResolution.TypeGuid
						// is the resolver for these mapped entries.
						string defaultLibraryId = name;
						string stNamespace = item.Namespace;
						Guid guidResolver = MappingResolution.TypeGuid;
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(item, ctx, out attributes, out parameters);
						ILMPlaceholderInfo phinfo = lmbuilder.CreateLibraryPlaceholder(name, defaultLibraryId, stNamespace, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, inSimulation, guidResolver);
						if (phinfo.PlaceholderInfo is ILibraryPlaceholder2)
						{
							(phinfo.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						}
						if (phinfo.PlaceholderInfo is ILibraryPlaceholder3)
						{
							(phinfo.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;
						}
						if (parameters != null) {
							ILibParameterTable npt = lmbuilder.CreateLibraryParameterTable();
							foreach (string paramName in parameters.Keys) {
								npt.AddParameter(paramName, parameters[paramName].ToString());
							}
							phinfo.ParamTable = npt;
						}
						lmlibrarylist.AddPlaceholderInfo(phinfo);
					} else {
						// An item whose TryLoad returns an exception is skipped without any entry.
						// Items with neither TryLoad interface call Load, and an exception from
						// Load is caught by the outer catch.
						if (item is ILibManItem4) {
							Exception ex = (item as ILibManItem4).TryLoad(ctx);
							if (ex != null) continue;
						}
						else if (item is ILibManItem2) {
							//switch to second try-method, this allows to provide a exception-state
							Exception ex = (item as ILibManItem2).TryLoad();
							if (ex != null) continue;
						} else {
							item.Load();
						}


						String stDisplayName = null;
						string defaultLibraryId = null;

						inSimulation = false; 
						bool systemApplicationLibrary = false;
						bool qualifiedAccessOnly = false;
						
						if (item is IManagedLibManItem) {
							IManagedLibrary lib;

							if (item is IManagedLibManItem2)
								lib = ((IManagedLibManItem2)item).GetManagedLibrary(ctx);
							else
								lib = ((IManagedLibManItem)item).ManagedLibrary;


							// If no managed library is returned, this dereference throws and the
							// outer catch skips the item.
							stDisplayName = lib.DisplayName;
							defaultLibraryId = Common.GetDefaultNamespace(lib);
							
							// Each project-info flag counts only when its value is a boolean true.
							// Other value types are ignored.
							if (lib.ProjectInfo.ContainsValue("LinkInSimulation")) {
								object o = lib.ProjectInfo.GetValue("LinkInSimulation");
								if (o is bool && (bool) o) {
									inSimulation = true;
								}
							}
							if (lib.ProjectInfo.ContainsValue("SystemApplicationLibrary")) {
								object o = lib.ProjectInfo.GetValue("SystemApplicationLibrary");
								if (o is bool && (bool) o) {
									systemApplicationLibrary = true;
								}
							}
							if (lib.ProjectInfo.ContainsValue("LanguageModelAttribute")) {
								object o = lib.ProjectInfo.GetValue("LanguageModelAttribute");
								if (o is String) {
									string att = o as string;
									// Only an exact, case-sensitive match with the
									// qualified-access-only attribute string sets the flag.
									if (att == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY) {
										qualifiedAccessOnly = true;
									}
								}
							}

						} else {
							stDisplayName = item.Name;
						}

						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(item, ctx, out attributes, out parameters);
						// The display name is lower-cased with the invariant culture, so "Util"
						// becomes "util". defaultLibraryId stays null for unmanaged items.
						ILMLibraryInfo libinfo = lmbuilder.CreateLibInfo(stDisplayName.ToLowerInvariant(), defaultLibraryId, item.Namespace,attributes.SystemLibrary, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, inSimulation, qualifiedAccessOnly);
						// The entry is added before the remaining properties are set, so an
						// exception below leaves a partly set entry in the list.
						lmlibrarylist.AddLibraryInfo(libinfo);
						if (libinfo is ILMLibraryInfo2)
						{
							(libinfo as ILMLibraryInfo2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						}
						if (systemApplicationLibrary)
						{
							libinfo.SystemApplication = systemApplicationLibrary;
						}
						if (libinfo is ILMLibraryInfo4)
						{
							(libinfo as ILMLibraryInfo4).Optional = attributes.Optional;
						}
						if (parameters != null) {
							ILibParameterTable npt = lmbuilder.CreateLibraryParameterTable();
							foreach (string paramName in parameters.Keys) {
								npt.AddParameter(paramName, parameters[paramName].ToString());
							}
							libinfo.ParamTable = npt;
						}
					}
				} catch {
				}
			}
			// Runs once after all items, with the same context that was used to load them.
			APEnvironment.LibraryLoader.UpdateLibrariesPerApplication(ctx, this);

			return lm;
		}

		/// <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider"/>
		public string GetLanguageModel()
		{
			// Builds the same information as an XML string. Unlike GetStructuredLanguageModel, it
			// has no compiler version check.
			if (_metaObject == null)
				throw new System.InvalidOperationException("This object does not belong to a meta object.");

			Guid guidPlcLogic = Guid.Empty;
			Guid guidApplication = Guid.Empty;

			bool unconditionalFixOfCDS39236 = Common.UnconditionalFixOfCDS39236();

			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				// Skip unsaved objects.
				IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(parent != null);
				if (typeof(IPlcLogicObject).IsAssignableFrom(parent.ObjectType))
					guidPlcLogic = parent.ObjectGuid;
				else if (typeof(IApplicationObject).IsAssignableFrom(parent.ObjectType))
					guidApplication = parent.ObjectGuid;
			}

			ILibManItem[] libs = GetAllLibraries(false);

			// Resulting shape: language-model with optional plclogic-id, application-id and
			// library-id attributes, then library-list with the object guid as id, then one
			// placeholder or library element per written item.
			System.IO.StringWriter swModel = new System.IO.StringWriter();
			System.Xml.XmlTextWriter xwModel = new System.Xml.XmlTextWriter(swModel);

			xwModel.WriteStartElement("language-model");

			if (guidPlcLogic != Guid.Empty) {
				xwModel.WriteAttributeString(
					"plclogic-id",
					guidPlcLogic.ToString());
			}
			if (guidApplication != Guid.Empty) {
				xwModel.WriteAttributeString(
					"application-id",
					guidApplication.ToString());
			}

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);
			if (project.Library) {
				xwModel.WriteAttributeString(
					"library-id",
					project.Id);
			}

			xwModel.WriteStartElement("library-list");
			
			xwModel.WriteAttributeString(
				"id",
				_metaObject.ObjectGuid.ToString());
			
			ILibraryResolutionContext ctx = CreateResolutionContext();

			foreach (ILibManItem item in libs)
			{
				// Each item is written to its own writer and copied into the model only when it is
				// complete, so an item that throws leaves no open element in the model.
				System.Xml.XmlTextWriter xwList = xwModel;
				System.IO.StringWriter swItem = new System.IO.StringWriter();
				xwModel = new System.Xml.XmlTextWriter(swItem);
				// Becomes true only after the item's element is fully written. A skip through
				// continue or an exception leaves it false, and the finally block then drops the
				// item's text.
				bool bItemComplete = false;
				try {
					if (item is IPlaceholderLibManItem) {
						IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;

						xwModel.WriteStartElement("placeholder");
						xwModel.WriteAttributeString("name", placeholder.PlaceholderName);
						if (item is IPlaceholderLibManItem2)
						{
							// XmlConvert.ToString writes the resolver guid in its XML string form.
							xwModel.WriteAttributeString("library_resolution_id", XmlConvert.ToString(((IPlaceholderLibManItem2)item).ResolverGuid));
						}
						else
						{
							xwModel.WriteAttributeString("library_resolution_id", XmlConvert.ToString(PlaceholderResolution.TypeGuid));
						}

						xwModel.WriteAttributeString("namespace", item.Namespace);
						xwModel.WriteAttributeString("default-library", placeholder.DefaultResolution);
						if (item is IExtendedLibManItemAttributes)
						{
							xwModel.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes)item).PublishSymbolsInContainer ? "true" : "false");
						}
						if (item is AbstractLibManItem)
						{
							xwModel.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
						}
						if (item is IExtendedLibManItemAttributes2)
						{
							IExtendedLibManItemAttributes2 extAttr2 = item as IExtendedLibManItemAttributes2;
							if (extAttr2.SystemLibrary)
							{
								xwModel.WriteAttributeString("system-library", "true");
							}
						}
						
						Dictionary<string, IExpression> parameters;
						// Get specific parameters.
						if (item is ILibManItem4)
							parameters = ((ILibManItem4)item).GetParameterValues(ctx);
						else if (item is ILibManItem3)
							parameters = ((ILibManItem3)item).GetParameterValues();
						else
							parameters = null;

						// The parameter-list element is written only when there is at least one
						// parameter, whereas the structured model attaches a table whenever the
						// parameters are not null.
						if (parameters != null && parameters.Count > 0) {
							xwModel.WriteStartElement("parameter-list");
							foreach (string paramName in parameters.Keys) {
								xwModel.WriteStartElement("parameter");
								xwModel.WriteAttributeString("name", paramName);
								xwModel.WriteAttributeString("value", parameters[paramName].ToString());
								xwModel.WriteEndElement(); // parameter
							}
							xwModel.WriteEndElement(); // parameter-list
						}

						xwModel.WriteEndElement(); // placeholder
					} else if (Common.TreatManagedLibManItemsAsPlaceholders && item is IManagedLibManItem) {
						String name = null;

						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) || unconditionalFixOfCDS39236)
						{
							IManagedLibrary lib = ((IManagedLibManItem)item).ManagedLibrary;
							if (lib != null) 
							{
								name = lib.DisplayName;
							}
						}
						if (name == null) {
							name = item.Name;
							if (name.Contains("*")) // compiler will fail with this character
							{
								IManagedLibraryRepository dummy;
								IManagedLibrary lib = ManagedLibraryManager.Singleton.FindLibrary(ctx, name, out dummy);
								if (lib != null) 
								{
									name = lib.DisplayName;
								}
							}
						}

						// For mapped managed items the same name fills both name and
						// default-library.
						xwModel.WriteStartElement("placeholder");
						xwModel.WriteAttributeString("name", name);
						xwModel.WriteAttributeString("library_resolution_id", XmlConvert.ToString(MappingResolution.TypeGuid));
						xwModel.WriteAttributeString("namespace", item.Namespace);
						xwModel.WriteAttributeString("default-library", name);
						if (item is IExtendedLibManItemAttributes)
						{
							xwModel.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes)item).PublishSymbolsInContainer ? "true" : "false");
						}
						if (item is AbstractLibManItem)
						{
							xwModel.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
						}
						if (item is IExtendedLibManItemAttributes2)
						{
							IExtendedLibManItemAttributes2 extAttr2 = item as IExtendedLibManItemAttributes2;
							if (extAttr2.SystemLibrary)
							{
								xwModel.WriteAttributeString("system-library", "true");
							}
						}

						Dictionary<string, IExpression> parameters;
						// Get specific parameters.
						if (item is ILibManItem4)
							parameters = ((ILibManItem4)item).GetParameterValues(ctx);
						else if (item is ILibManItem3)
							parameters = ((ILibManItem3)item).GetParameterValues();
						else
							parameters = null;

						if (parameters != null && parameters.Count > 0) {
							xwModel.WriteStartElement("parameter-list");
							foreach (string paramName in parameters.Keys) {
								xwModel.WriteStartElement("parameter");
								xwModel.WriteAttributeString("name", paramName);
								xwModel.WriteAttributeString("value", parameters[paramName].ToString());
								xwModel.WriteEndElement(); // parameter
							}
							xwModel.WriteEndElement(); // parameter-list
						}

						xwModel.WriteEndElement(); // placeholder
					} else {
						if (item is ILibManItem4) {
							Exception ex = (item as ILibManItem4).TryLoad(ctx);
							if (ex != null) continue;
						}
						else if (item is ILibManItem2) {
							//switch to second try-method, this allows to provide a exception-state
							Exception ex = (item as ILibManItem2).TryLoad();
							if (ex != null) continue;
						} else {
							item.Load();
						}

						String stDisplayName = null;
						string defaultLibraryId = null;

						bool inSimulation = false; 
						bool systemApplicationLibrary = false;
						bool qualifiedAccessOnly = false;

						if (item is IManagedLibManItem) {
							IManagedLibrary lib;

							if (item is IManagedLibManItem2)
								lib = ((IManagedLibManItem2)item).GetManagedLibrary(ctx);
							else
								lib = ((IManagedLibManItem)item).ManagedLibrary;

							
							stDisplayName = lib.DisplayName;
							defaultLibraryId = Common.GetDefaultNamespace(lib);

							if (lib.ProjectInfo.ContainsValue("LinkInSimulation")) {
								object o = lib.ProjectInfo.GetValue("LinkInSimulation");
								if (o is bool && (bool) o) {
									inSimulation = true;
								}
							}
							if (lib.ProjectInfo.ContainsValue("SystemApplicationLibrary")) {
								object o = lib.ProjectInfo.GetValue("SystemApplicationLibrary");
								if (o is bool && (bool) o) {
									systemApplicationLibrary = true;
								}
							}
							if (lib.ProjectInfo.ContainsValue("LanguageModelAttribute")) {
								object o = lib.ProjectInfo.GetValue("LanguageModelAttribute");
								if (o is String) {
									string att = o as string;
									if (att == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY) {
										qualifiedAccessOnly = true;
									}
								}
							}
						} else {
							stDisplayName = item.Name;
						}

						xwModel.WriteStartElement("library");

						// Lower-cased like in the structured model. default-namespace is written
						// only when a managed library supplied one.
						xwModel.WriteAttributeString("library-id",stDisplayName.ToLowerInvariant());
						xwModel.WriteAttributeString("namespace", item.Namespace);
						if (defaultLibraryId != null) {
							xwModel.WriteAttributeString("default-namespace", defaultLibraryId);
						}
						if (item is IExtendedLibManItemAttributes)
						{
							xwModel.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes)item).PublishSymbolsInContainer ? "true" : "false");
						}
						if (item is AbstractLibManItem)
						{
							xwModel.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
						}
						if (inSimulation) {
							xwModel.WriteAttributeString("LinkInSimulation", "true");
						}
						if (systemApplicationLibrary) {
							xwModel.WriteAttributeString("system-application", "true");
						}
						if (qualifiedAccessOnly) {
							xwModel.WriteAttributeString("qualified-access-only", "true");
						}

						if (item is IExtendedLibManItemAttributes2)
						{
							IExtendedLibManItemAttributes2 extAttr2 = item as IExtendedLibManItemAttributes2;
							if (extAttr2.SystemLibrary)
							{
								xwModel.WriteAttributeString("system-library", "true");
							}
						}
						Dictionary<string, IExpression> parameters;
						// Get specific parameters.
						if (item is ILibManItem4)
							parameters = ((ILibManItem4)item).GetParameterValues(ctx);
						else if (item is ILibManItem3)
							parameters = ((ILibManItem3)item).GetParameterValues();
						else
							parameters = null;

						if (parameters != null && parameters.Count > 0) {
							xwModel.WriteStartElement("parameter-list");
							foreach (string paramName in parameters.Keys) {
								xwModel.WriteStartElement("parameter");
								xwModel.WriteAttributeString("name", paramName);
								xwModel.WriteAttributeString("value", parameters[paramName].ToString());
								xwModel.WriteEndElement(); // parameter
							}
							xwModel.WriteEndElement(); // parameter-list
						}

						xwModel.WriteEndElement(); // library
					}
					bItemComplete = true;
				} catch {
				} finally {
					// The list writer is restored in every case. On success the item writer is
					// flushed and its text is appended raw into the list element. For example, a
					// library whose TryLoad fails contributes nothing, and the next item is
					// written into a fresh buffer.
					System.Xml.XmlTextWriter xwItem = xwModel;
					xwModel = xwList;
					if (bItemComplete) {
						xwItem.Flush();
						xwModel.WriteRaw(swItem.ToString());
					}
				}
			}
			xwModel.WriteEndElement(); // library-list

			xwModel.WriteEndElement(); // language-model

			// Close flushes the writer into swModel before its text is read below.
			xwModel.Close();

			APEnvironment.LibraryLoader.UpdateLibrariesPerApplication(ctx, this);

			return swModel.ToString();
		}

		/// <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider2"/>
		public bool NeedsContextForLanguageModelProvision
		{
			// Callers are told that this provider uses a library resolution context to build its
			// model.
			get { return true; }
		}

		#endregion

		#region Helpers

		private void CollectAllItemsById(ILibraryResolutionContext ctx, IDictionary<long, ILibManItem> dictToFill)
		{
			CollectAllItemsById(ctx, _items, dictToFill);
		}

		/// <summary>
		/// Keyed by id, with the first occurrence winning. An id already present is neither stored
		/// again nor followed, which also ends dependency cycles. Dependencies are followed only
		/// after a successful load. An item whose load throws stays recorded, but its dependencies
		/// are skipped.
		/// </summary>
		private void CollectAllItemsById(ILibraryResolutionContext ctx, ICollection items, IDictionary<long, ILibManItem> dictToFill)
		{
			Debug.Assert(items != null);
			Debug.Assert(dictToFill != null);
			foreach (ILibManItem item in items)
			{
				if (!dictToFill.ContainsKey(item.Id))
				{
					dictToFill[item.Id] = item;
					try 
					{
						if (item is ILibManItem5) 
						{
							if ((item as ILibManItem5).TryLoad(ctx) == null)
							{
								CollectAllItemsById(ctx, (item as ILibManItem5).GetDependencies(ctx), dictToFill);
							}
						} 
						else if (item is ILibManItem4) 
						{
							if ((item as ILibManItem4).TryLoad(ctx) == null) 
							{
								CollectAllItemsById(ctx, item.GetDependencies(), dictToFill);
							}
						}
						else if (item is ILibManItem2) 
						{
							if ((item as ILibManItem2).TryLoad() == null) 
							{
								CollectAllItemsById(ctx, item.GetDependencies(), dictToFill);
							}
						}
						else 
						{
							item.Load();
							CollectAllItemsById(ctx, item.GetDependencies(), dictToFill);
						}
					} catch 
					{
					}
					if (_bDisposed)
						break;
				}
			}
		}

		private void CollectAllItems(ILibraryResolutionContext ctx, IDictionary<string, ILibManItem> dictToFill)
		{
			CollectAllItems(ctx, _items, dictToFill);
		}

		/// <summary>
		/// TryLoad results are ignored, and a Load exception is swallowed, so unloaded items are
		/// still collected. Keys are chosen in this order: managed library display name,
		/// placeholder string, unmanaged path, then item name. Two items managing the same library
		/// yield one entry, and the second item's dependencies are not walked.
		/// </summary>
		private void CollectAllItems(ILibraryResolutionContext ctx, ICollection items, IDictionary<string, ILibManItem> dictToFill)
		{
			Debug.Assert(items != null);
			Debug.Assert(dictToFill != null);
			string stKey;
			foreach (ILibManItem item in items)
			{
				if ( item is ILibManItem4 )
				{
					(item as ILibManItem4).TryLoad(ctx);
				}
				else if ( item is ILibManItem2 )
				{
					(item as ILibManItem2).TryLoad();
				}
				else
				{
					try
					{
						item.Load();
					}
					catch
					{
					}
				}
				if (item is IManagedLibManItem2 && (item as IManagedLibManItem2).GetManagedLibrary(ctx) != null) {
					stKey = (item as IManagedLibManItem2).GetManagedLibrary(ctx).DisplayName;
				} else if (item is IManagedLibManItem && (item as IManagedLibManItem).ManagedLibrary != null) {
					stKey = (item as IManagedLibManItem).ManagedLibrary.DisplayName;
				} else if (item is IPlaceholderLibManItem) {
					// Uses the placeholder's string form as key; the item name is the fallback
					// only if that string is null.
					stKey = (item as IPlaceholderLibManItem).ToString();
				} else if (item is IUnmanagedLibManItem) {
					stKey = (item as IUnmanagedLibManItem).Path;
				} else {
					stKey = null;
				}
				if (stKey == null) {
					stKey = item.Name;
				}
				if (!dictToFill.ContainsKey(stKey))
				{
					dictToFill[stKey] = item;
					if (item is ILibManItem5)
						CollectAllItems(ctx, (item as ILibManItem5).GetDependencies(ctx), dictToFill);
					else
						CollectAllItems(ctx, item.GetDependencies(), dictToFill);
					if (_bDisposed)
						break;
				}
			}
		}

		/// <summary>
		/// bOwnerOnly true skips the event subscriptions and only sets the root markers. The
		/// markers are set only for AbstractLibManItem instances when this object belongs to the
		/// primary project.
		/// </summary>
		private void AttachItem(ILibManItem item, bool bOwnerOnly)
		{
			Debug.Assert(item != null);
			if (!bOwnerOnly)
			{
				item.Changed += new EventHandler(OnItemChanged);
				item.ContentChanged += new EventHandler(OnItemContentChanged);
			}
			if (_metaObject != null &&
				APEnvironment.Engine.Projects.PrimaryProject != null &&
				_metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle &&
				item is AbstractLibManItem)
			{
				((AbstractLibManItem)item).RootLibManProjectHandle = _metaObject.ProjectHandle;
				((AbstractLibManItem)item).RootLibManObjectGuid = _metaObject.ObjectGuid;
			}
		}

		/// <summary>
		/// Unsubscribing with new delegate instances works because .NET delegates compare equal
		/// when they share target and method. Root markers are reset to -1 and Guid.Empty under the
		/// same primary-project condition used in AttachItem.
		/// </summary>
		private void DetachItem(ILibManItem item)
		{
			Debug.Assert(item != null);
			item.Changed -= new EventHandler(OnItemChanged);
			item.ContentChanged -= new EventHandler(OnItemContentChanged);
			if (_metaObject != null &&
				APEnvironment.Engine.Projects.PrimaryProject != null &&
				_metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle &&
				item is AbstractLibManItem)
			{
				((AbstractLibManItem)item).RootLibManProjectHandle = -1;
				((AbstractLibManItem)item).RootLibManObjectGuid = Guid.Empty;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Enumerates only top-level items.
			return _items.GetEnumerator();
		}

			#endregion

		#region Event Handlers

		private void OnItemChanged(object sender, EventArgs e)
		{
			// Sender must be an ILibManItem; any other sender makes the cast throw
			// InvalidCastException.
			OnItemChanged(new LibManItemEventArgs((ILibManItem)sender));
		}

		private void OnItemContentChanged(object sender, EventArgs e)
		{
			// A content change may alter an item's dependencies and ids, so the id cache is
			// dropped before listeners are told.
			_idToItem = null;
			OnItemContentChanged(new LibManItemEventArgs((ILibManItem)sender));
		}

		#endregion

		#region IHasLocalizedDisplayName Members

		/// <see cref="PELTELOR.ElreVia.Core.Objects.IHasLocalizedDisplayName"/>
		public string LocalizedDisplayName
		{
			get
			{
				// Display name comes from the Strings resources under key "LibManObjectName".
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectName");
			}
		}

		#endregion

		#region IPlaceholderRedirection

		/// <see cref="LibManObject.PlaceholderRedirection"/>
		public string[] GetRedirectedPlaceholderNames()
		{
			// Returns a snapshot of the keys, so later changes to the table do not alter the
			// array.
			string[] astResult = new string[_placeholderRedirectionTable.Count];
			_placeholderRedirectionTable.Keys.CopyTo(astResult, 0);
			return astResult;
		}

		/// <see cref="LibManObject.PlaceholderRedirection"/>
		public string GetRedirectedPlaceholderResolution(string stPlaceholderName)
		{
			string stResolution;
			_placeholderRedirectionTable.TryGetValue(stPlaceholderName, out stResolution);
			// Null when no redirection exists for the name.
			return stResolution;
		}

		/// <see cref="LibManObject.PlaceholderRedirection"/>
		public void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution)
		{
			// A null resolution removes the redirection, and any other value adds or overwrites
			// it.
			if(stPlaceholderResolution != null)
				_placeholderRedirectionTable[stPlaceholderName] = stPlaceholderResolution;
			else
				_placeholderRedirectionTable.Remove(stPlaceholderName);
		}

		#endregion

		#region ILibManObject

		/// <see cref="LibManObject.PlaceholderRedirection"/>.
		public IPlaceholderRedirection PlaceholderRedirection
		{
			get {
				// Redirection is served by this object itself through its IPlaceholderRedirection
				// members.
				return this;
			}
		}

		/// <see cref="ILibManObject.GetLibraryHierarchy"/>.
		public IEnumerable<ILibManNode> GetLibraryHierarchy()
		{
			// One root node per top-level item, in list order, each with its dependency subtree.
			// Both caches are keyed by item name and shared by the whole walk, so items with equal
			// names reuse one library and one dependency array. A node that reports a
			// RecursionNode is not expanded further.
			LibManNode[] x = new LibManNode[_items.Count];
			Dictionary<string, IManagedLibrary> managedLibraryCache = new Dictionary<string, IManagedLibrary>();
			Dictionary<string, ILibManItem[]> dependencyCache = new Dictionary<string, ILibManItem[]>();
			ILibraryResolutionContext ctx = CreateResolutionContext();
			for (int i = 0; i < _items.Count; i++) 
			{
				x[i] = CreateLibManNode(ctx, null, _items[i], managedLibraryCache);

				if (x[i].RecursionNode == null) // stopp recursion when item is already in visited list
				{
					WalkDependencies(ctx, x[i], _items[i], managedLibraryCache, dependencyCache);
				}
			}
			return x;
		}
		
		static void WalkDependencies(ILibraryResolutionContext ctx, LibManNode node, ILibManItem item, Dictionary<string, IManagedLibrary> managedLibraryCache, Dictionary<string, ILibManItem[]> dependencyCache)
		{
			ILibManItem[] arrDependencies;
			// Dependencies are fetched once per name. A null array is cached as well and yields no
			// children.
			if (!dependencyCache.TryGetValue(item.Name, out arrDependencies)) 
			{
				if (item is ILibManItem5) 
				{
					arrDependencies = (item as ILibManItem5).GetDependencies(ctx);
				} 
				else 
				{
					arrDependencies = item.GetDependencies();
				}
				dependencyCache[item.Name] = arrDependencies;
			}
			if (arrDependencies != null) 
			{
				for (int i = 0; i < arrDependencies.Length; i++) 
				{
					// Each child node is created with the current node as parent, and expansion
					// stops at a child that reports a RecursionNode.
					LibManNode childNode = CreateLibManNode(ctx, node, arrDependencies[i], managedLibraryCache);
					if (childNode.RecursionNode == null) // stopp recursion when item is already in visited list
					{
						WalkDependencies(ctx, childNode, arrDependencies[i], managedLibraryCache, dependencyCache);
					}
				}
			}
		}

		static LibManNode CreateLibManNode(ILibraryResolutionContext ctx, LibManNode parentNode, ILibManItem item, Dictionary<string, IManagedLibrary> managedLibraryCache) 
		{
			IManagedLibrary libItem;
			// TryLoad results are ignored here. Managed items give their managed library,
			// placeholders give their effective resolution, and any other item is cached as null.
			if (!managedLibraryCache.TryGetValue(item.Name, out libItem)) 
			{
				if (item is ManagedLibManItem) 
				{
					((ManagedLibManItem)item).TryLoad(ctx);
					libItem = ((ManagedLibManItem)item).GetManagedLibrary(ctx);
				} 
				else if (item is PlaceholderLibManItem) 
				{
					((PlaceholderLibManItem)item).TryLoad(ctx);
					libItem = ((PlaceholderLibManItem)item).EffectiveResolution;
				} 
				else 
				{
					libItem = null;
				}
				managedLibraryCache[item.Name] = libItem;
			}
			return new LibManNode(parentNode, item.Id, libItem);
		}

		#endregion

		#region ILibManObject7 Members

		public ILibraryResolutionContext CreateResolutionContext()
		{
			// Each call returns a new context. The methods above create one per operation and pass
			// it to every load and lookup within that operation.
			return new LibraryResolutionContext();
		}

		#endregion
	}
}

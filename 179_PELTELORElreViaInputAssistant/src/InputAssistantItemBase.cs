using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The base class for input assistant items.
	/// The object is immutable.
	/// </summary>
	public abstract class InputAssistantItemBase
		: IInputAssistantItem5
	{
		/// <summary>
		/// The name of the assistant item.
		/// </summary>
		protected string _stName;

		/// <summary>
		/// The qualified name of the assistant item.
		/// </summary>
		protected string _stQualifiedName;

		/// <summary>
		/// The origin (library name) of the item.
		/// </summary>
		protected string _stOrigin;

		/// <summary>
		/// List of sub items.
		/// </summary>
		private LSortedList<string, IInputAssistantItem> _items = null;

		/// <summary>
		/// Specfies, if the children are created dynamically
		/// </summary>
		protected bool _bDynamic = false;

		/// <summary>
		/// The precompile context, which has been used to collect the item
		/// </summary>
		protected IAPreCompileContext _iapcc = null;

		/// <summary>
		/// Constructs a new InputAssistantItem
		/// </summary>
		/// <param name="iapcc">The input assistant precompile context</param>
		/// <param name="stName">The name of the item</param>
		/// <param name="stQualifiedName">The qualified name of the item</param>
		/// <param name="stOrigin">The origin (library name) of the item</param>
		/// <param name="bDynamic">True for dynamically created children; false for static children.</param>
		public InputAssistantItemBase(IAPreCompileContext iapcc,
			string stName, string stQualifiedName, string stOrigin, bool bDynamic)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (stQualifiedName == null)
				throw new ArgumentNullException("stQualifiedName");
			_iapcc = iapcc;
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_stOrigin = stOrigin;
			_bDynamic = bDynamic;
		}

		/// <summary>
		/// Constructs a new InputAssistantItem
		/// </summary>
		/// <param name="iapcc">The input assistant precompile context</param>
		/// <param name="stName">The name of the item</param>
		/// <param name="stQualifiedName">The qualified name of the item</param>
		/// <param name="bDynamic">True for dynamically created children; false for static children.</param>
		public InputAssistantItemBase(IAPreCompileContext iapcc,
			string stName, string stQualifiedName, bool bDynamic)
		{
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (stQualifiedName == null)
				throw new ArgumentNullException("stQualifiedName");
			_iapcc = iapcc;
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_bDynamic = bDynamic;
		}

		/// <summary>
		/// Adds a child.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void AddItem(IInputAssistantItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// The child list is created on first add, so a null list means both "no children yet"
			// and "dynamic children not filled yet".
			if (_items == null)
				_items = new LSortedList<string, IInputAssistantItem>();
			// Children are keyed by name; a second item with the same name is silently dropped and
			// the first one kept.
			if (!_items.ContainsKey(item.Name))
			{
				_items.Add(item.Name, item);
			}
		}

		/// <summary>
		/// Return the number of child items.
		/// </summary>
		public int ItemCount
		{
			get
			{
				if (_items == null)
					return 0;
				else
					return _items.Count;
			}
		}

		/// <summary>
		/// Return the child array.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			// Dynamic children are filled only while no child exists; once AddItem has run,
			// FillChildren is not called again.
			if (_items == null && _bDynamic)
				FillChildren();
			if (_items != null)
			{
				// A copy is returned so callers cannot change the internal sorted list; the order
				// follows the list's sorting by name.
				IInputAssistantItem[] items = new IInputAssistantItem[_items.Count];
				_items.Values.CopyTo(items, 0);
				return items;
			}
			return new IInputAssistantItem[0];
		}

		#region Implementation of abstract methods

		/// <summary>
		/// Fills the children array.
		/// </summary>
		public abstract void FillChildren();

		/// <summary>
		/// Returns the HTML formatted documentation.
		/// </summary>
		public abstract string HtmlDocumentation
		{
			get;
		}

		/// <summary>
		/// Returns the comment.
		/// </summary>
		public abstract string Comment
		{
			get;
		}

		/// <summary>
		/// Returns the icon.
		/// </summary>
		public abstract Icon Icon
		{
			get;
		}

		/// <summary>
		/// Specifies, if the items is selectable.
		/// </summary>
		public abstract bool Selectable
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the POU type.
		/// </summary>
		public abstract string Type
		{
			get;
		}

		/// <summary>
		/// Adds the matching items to the intelliSense items.
		/// </summary>
		/// <param name="stAccessPath">The access path, e.g. GVL.myFlag.State</param>
		/// <param name="items">Items, which match the access path</param>
		public abstract void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);

		/// <summary>
		/// Retrieves the specified flag.
		/// </summary>
		/// <param name="itemFlag">The item flag.</param>
		public abstract bool GetFlag(ItemFlags itemFlag);

		/// <summary>
		/// The GVL prefix
		/// </summary>
		/// <returns>The GVL prefix; empty string within the current form source</returns>
		public abstract string GVLPrefix
		{
			get;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the item name
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		/// <summary>
		/// Gets the qualified name
		/// </summary>
		public string QualifiedName
		{
			get
			{
				string stNS = this.Namespace;
				IPreCompileContext7 pcc7 = null;
				if (_iapcc != null)
					pcc7 = _iapcc.PCC as IPreCompileContext7;
				// The namespace is prefixed only when the compile context demands qualified access
				// and a namespace exists, e.g. namespace "Lib" and "FB_X" give "Lib.FB_X";
				// otherwise the stored name is returned unchanged.
				if (pcc7 != null && pcc7.QualifiedAccessOnly
				 && !string.IsNullOrEmpty(stNS))
					return stNS + "." + _stQualifiedName;
				return _stQualifiedName;
			}
		}

		/// <summary>
		/// Gets the current namespace
		/// </summary>
		public virtual string Namespace
		{
			get
			{
				// Never returns null, so callers can test with IsNullOrEmpty or concatenate
				// directly.
				if (_iapcc != null && _iapcc.Namespace != null)
					return _iapcc.Namespace;
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets and sets the origin (library name)
		/// </summary>
		public virtual string Origin
		{
			get
			{
				return _stOrigin;
			}
			set
			{
				_stOrigin = value;
			}
		}

		/// <summary>
		/// Gets the precompile context
		/// </summary>
		public IPreCompileContext PreCompileContext
		{
			get
			{
				if (_iapcc == null)
					return null;
				return _iapcc.PCC;
			}
		}

		/// <summary>
		/// Gets the input assistant precompile context
		/// </summary>
		public IAPreCompileContext IAPreCompileContext
		{
			get
			{
				return _iapcc;
			}
		}

		/// <summary>
		/// Gets the address
		/// </summary>
		public virtual IDirectVariable Address
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Object
		public override string ToString()
		{
			return this.Name;
		}
		#endregion
	}
}

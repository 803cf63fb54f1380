using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{

	/// <summary>		   
	/// InputAssistent-Item to visualize PLC-Configuration
	/// </summary>
	internal class DeviceInputAssistantItem : InputAssistantItemBase
	{
		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(DeviceInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico" );

		#region Members
		#endregion // #region Members

		#region Constructor

		/// <summary>
		/// Devices have no precompile context. Children are attached from outside, and FillChildren
		/// does nothing.
		/// </summary>
		public DeviceInputAssistantItem(string stName, string stQualifiedName)
            :base(null, stName, stQualifiedName, false)
		{
		}

		#endregion // #region Constructor

		#region Properties
		public override string Comment
		{
			get { return String.Empty; }
		}

		public override string HtmlDocumentation
		{
			get { return null; }
		}

		public override Icon Icon
		{
			get { return s_icon; }
		}
		
		/// <summary>
		/// A device node is never selectable, and assignments are ignored.
		/// </summary>
		public override bool Selectable
		{
			get { return false; }
            set { }
		}
		/// <summary>
		/// Type ist nicht vorhanden
		/// </summary>
		public override string Type
		{
			get { return null; }
		}
		#endregion // #region Properties

		#region Methods

		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			// The device does not match its own name here. Every child receives the path
			// unchanged.
			IInputAssistantItem[] iaItems = GetItems();
			foreach (IInputAssistantItem item in iaItems)
			{
				IInputAssistantItem2 iaItem = item as IInputAssistantItem2;
				if (iaItem != null)
				{
					iaItem.AddIntelliSenseItems(stAccessPath, items);
				}
			}
		}

		public override void FillChildren()
		{
		}
		/// <summary>
		/// Returns if the assistant item has a given item flag.
		/// </summary>
		/// <param name="itemFlag">The item flag to test.</param>
		/// <returns>True, if the assitant item has the given flag.</returns>
		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		/// <summary>
		/// Returns the inverse qualifier to use this item with GVL attrbute. It depends on <see cref="GetFlag"/> 
		/// with <see cref="ItemFlags.GVLVisibility"/>. If it returns false, this value is always null.
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		#endregion // #region Methods

	}

	/// <summary>
	/// Inputassistent item to visualize a list of devices with the same name
	/// </summary>
	public class DeviceInputAssistantItemNonUnique : IInputAssistantItem3
	{
		#region Constructor
		/// <summary>
		/// Constructor: Generates a node for the specified plugin object. The node will later have several child nodes.
		/// These child nodes will later be provided through <see cref="AddItem"/> method.
		/// </summary>
		/// <param name="stName">Device name (The name the device has inside the project)</param>
		/// <param name="stQualifiedName">Qualified device name (normally the same as the device name)</param>
		public DeviceInputAssistantItemNonUnique(string stName, string stQualifiedName)
		{
			// Both names are required. The name is later used as a dictionary key and in
			// comparisons.
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if (stQualifiedName == null)
			{
				throw new ArgumentNullException("stQualifiedName");
			}
			_stName = stName;
			_stQualifiedName = stQualifiedName;
		}

		#endregion // #region Constructor

		#region Members
		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(DeviceInputAssistantItemNonUnique), "PELTELOR.ElreVia.InputAssistant.Resources.DeviceSmall.ico" );
		private string _stName;
		private string _stQualifiedName;
		private LList<IInputAssistantItem> _items;
		#endregion // #region Members

		#region Properties
		/// <summary>
		/// Add a sub item to this element.
		/// </summary>
		/// <param name="item">The child <see cref="IInputAssistantItem"/> object to add.</param>
		public void AddItem(IInputAssistantItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (_items == null)
			{
				_items = new LList<IInputAssistantItem>();
			}
			_items.Add(item);
		}
		public int ItemCount
		{
			get
			{
				if (_items != null)
					return _items.Count;
				else
					return 0;
			}
		}
		public IInputAssistantItem[] GetItems()
		{
			if (_items != null)
			{
				// A copy is returned, so callers cannot change the stored children through it.
				IInputAssistantItem[] ret = new IInputAssistantItem[_items.Count];
				_items.CopyTo(ret, 0);
				return ret;
			}
			else
				return new IInputAssistantItem[0];
		}
		public string Name
		{
			get { return _stName; }
		}

		public string QualifiedName
		{
			get { return _stQualifiedName; }
		}
		/// <summary>
		/// Returns the comment of the element.
		/// </summary>
		public string Comment
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Returns the html documentation for the element. Normally derived from the comment of this element.
		/// </summary>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <summary>
		/// Returns the icon of this element.
		/// </summary>
		public Icon Icon
		{
			get
			{
				return s_icon;
			}
		}

		/// <summary>
		/// Always returns false.
		/// </summary>
		public bool Selectable
		{
			get { return false; }
            set { }
		}
		/// <summary>
		/// Type ist nicht vorhanden
		/// </summary>
		public string Type
		{
			get { return null; }
		}
		#endregion // #region Properties

		#region Methods
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
            if (stAccessPath == null)
                return;

			// With an empty path or ".", the group offers itself once under its name.
			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
			}
			else
			{
				string[] stPath = stAccessPath.Split(new char[] { '.' });
				// The comparison ignores case, so uppercasing Name does not change the result.
				if (string.Equals(stPath[0], Name.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
				{
					string stRemainingPath;
					// "Dev.x" passes "x" to each child. "Dev" alone passes an empty string, which
					// children treat as a request to list themselves. A non-matching segment adds
					// nothing.
					if (stPath.Length > 1)
					{
						stRemainingPath = stAccessPath.Remove(0, stPath[0].Length + 1);
					}
					else
					{
						stRemainingPath = stAccessPath.Remove(0, stPath[0].Length);
					}
					foreach (IInputAssistantItem item in GetItems())
					{
						IInputAssistantItem2 inputItem = item as IInputAssistantItem2;
						if (inputItem != null)
						{
							inputItem.AddIntelliSenseItems(stRemainingPath, items);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the original filename this item was declared.
		/// </summary>
		public string Origin
		{
			get
			{
				return null;
			}
		}
		#endregion // #region Methods
	}
}

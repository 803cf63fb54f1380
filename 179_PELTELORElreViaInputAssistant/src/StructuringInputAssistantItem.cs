using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// InputAssistent-Item to visualize PlugIns and inserted Libraries
	/// <see cref="StructuringTree"/> build the Tree of PlugIns and inserted Libraries:
	///		|-PlcConfiguration
	///		|-Inserted Libraries
	///		|-Offline Libraries
	///		|-Systemvariables
	/// </summary>	
	internal class StructuringInputAssistantItem : InputAssistantItemBase
	{
		#region Constructor

		/// <summary>
		/// The scope resolves the icon from the node. Type uses the node to detect applications.
		/// </summary>
		public StructuringInputAssistantItem(InputAssistantScope assistantScope, ISVNode svNode, bool bLibrary)
			: base(null, svNode.Name, String.Empty, false)
		{
			if (svNode == null)
			{
				throw new System.ArgumentNullException("svNode");
			}
			_bLibrary = bLibrary;
			_icon = assistantScope.GetIcon(svNode);
			_svNode = svNode;
		}

        /// <summary>
        /// This constructor sets no node, so Type always returns null for items built this way.
        /// </summary>
        public StructuringInputAssistantItem(string stFullName, Icon icon, bool bLibrary)
            : base(null, stFullName, String.Empty, false)
        {
            _bLibrary = bLibrary;
            _icon = icon;
        }

		#endregion // #region Constructor

		#region members
		private Icon _icon;
		private bool _bLibrary;
		private ISVNode _svNode;

		private static string s_stApplicationType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Application");
		#endregion // #region members

		#region properties

		/// <summary>
		/// This item is never selectable, and the setter ignores assignments.
		/// </summary>
		public override bool Selectable
		{
			get { return false; }
            set { }
		}

		public override string Comment
		{
			get
			{
				return String.Empty;
			}
		}

		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public override string Type
		{
			get
			{
				// "Application" is returned only when the node's object type is assignable to
				// IApplicationObject. Every other case returns null.
				if (_svNode != null)
				{
					IMetaObjectStub metaObj = _svNode.GetMetaObjectStub();
					if (metaObj!=null && typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
						return s_stApplicationType;
				}
				return null;
			}
		}

        public override Icon Icon
		{
			get { return _icon; }
		}

		public bool Library
		{
			get { return _bLibrary; }
		}
		#endregion // #region properties

		#region Methods
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items )
		{
            if (stAccessPath == null)
                return;

			// This item is a pure grouping node. It does not match its own name and passes the
			// path unchanged to every child.
			IInputAssistantItem[] iaItems = GetItems();
			foreach( IInputAssistantItem item in iaItems )
			{
				var iaItem = item as IInputAssistantItem2;
				if( iaItem != null )
				{
					iaItem.AddIntelliSenseItems( stAccessPath, items );
				}
			}
		}

		/// <summary>
		/// Children are added from outside. There is nothing to fill lazily.
		/// </summary>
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
}

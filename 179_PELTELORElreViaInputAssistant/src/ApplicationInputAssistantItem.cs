using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// InputAssistent-Item to visualize Applications
	/// <see cref="AAppTree"/> build the Tree of <see cref="IApplicationObject"/>s
	/// </summary>
	internal class ApplicationInputAssistantItem : InputAssistantItemBase
	{
		#region Constructor

        /// <summary>
        /// Applications have no precompile context. Children are attached from outside.
        /// </summary>
        public ApplicationInputAssistantItem(string stName, string stQualifiedName)
            : base(null, stName, stQualifiedName, false)
        {
        }

		#endregion // #region Constructor

		#region Members

		private static Icon s_icon = APEnvironment.Engine.ResourceManager.GetIcon( typeof(ApplicationInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.ApplicationSmall.ico" );

		#endregion // #region Members

		#region Properties
		public override string Comment
		{
			get { return string.Empty; }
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
		/// This node is never selectable, and assignments are ignored.
		/// </summary>
		public override bool Selectable
		{
			get { return false; }
            set { }
		}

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

			// The application does not match its own name here. It only forwards the path
			// unchanged to children that implement IInputAssistantItem2.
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
}

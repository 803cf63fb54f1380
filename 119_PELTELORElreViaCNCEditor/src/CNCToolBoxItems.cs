//----------------------------------------------------------------------
// Filename: CNCToolBoxItems.cs
using System;using System.Drawing;using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.ToolBox;
//----------------------------------------------------------------------

namespace PELTELOR.ElreVia.CNCEditor
{
		/// <summary>
		/// Single shared category for every CNC toolbox item; its name and description come from
		/// the Strings resources, and CNCToolBoxItem.Category always returns Singleton.
		/// </summary>
		public class CNCToolBoxCategory : IToolBoxCategory
		{
				public string Description { get { return (Strings.CNCToolBoxCategory_Description); } }
				public string Text { get { return (Strings.CNCToolBoxCategory_Name); } }
				public static readonly CNCToolBoxCategory Singleton = new CNCToolBoxCategory();
		}

		/// <summary>
		/// Resource keys are built as tool name + suffix + "_Name" or "_Description", so one tool
		/// can have several text variants that share the same icon. For example, tool
		/// "CNCLineToolBoxItem" with suffix S reads "CNCLineToolBoxItemS_Name".
		/// </summary>
		public class CNCToolBoxItem : IToolBoxItem
		{
				private string m_iconFilename;
				private string m_toolName;
				private string m_suffix;
				public CNCToolBoxItem(string toolName, string iconFilename, string suffix)
				{
						m_toolName = toolName;
						m_iconFilename = iconFilename;
						m_suffix = suffix;
				}

				/// <summary>
				/// Both texts are looked up again on each access and are not cached here.
				/// </summary>
				public string Description { get { return (MiscHelpers.LoadText(m_toolName + m_suffix + "_Description")); } }
				public string Name { get { return (MiscHelpers.LoadText(m_toolName + m_suffix + "_Name")); } }
				/// <summary>
				/// Every CNC item is fixed as enabled and not draggable.
				/// </summary>
				public bool Draggable { get { return (false); } }
				public bool Enabled { get { return (true); } }
				/// <summary>
				/// The icon is reloaded through MiscHelpers.LoadIcon, which adds the editor's
				/// resource namespace prefix to the file name. LargeIcon returns the same small
				/// icon.
				/// </summary>
				public Icon SmallIcon { get { return (MiscHelpers.LoadIcon(m_iconFilename)); } }
				public Icon LargeIcon { get { return (this.SmallIcon); } }
				public IToolBoxCategory Category { get { return (CNCToolBoxCategory.Singleton); } }
		}

		public class CNCPointerToolBoxItem : CNCToolBoxItem
		{
				/// <summary>
				/// The pointer passes an empty suffix, so its keys are exactly
				/// "CNCPointerToolBoxItem_Name" and "CNCPointerToolBoxItem_Description".
				/// </summary>
				public CNCPointerToolBoxItem() : base("CNCPointerToolBoxItem", "PointerSmall.ico", "") { }
		}

		public class CNCLineToolBoxItem : CNCToolBoxItem
		{
				/// <summary>
				/// Each subclass fixes the tool name and icon file; the caller's suffix only
				/// chooses which text resources are read.
				/// </summary>
				public CNCLineToolBoxItem(string suffix) : base("CNCLineToolBoxItem", "LineSmall.ico", suffix) { }
		}

		public class CNCCircleCToolBoxItem : CNCToolBoxItem
		{
				public CNCCircleCToolBoxItem(string suffix) : base("CNCCircleCToolBoxItem", "CircleSmallClock.ico", suffix) { }
		}

		public class CNCCircleCCToolBoxItem : CNCToolBoxItem
		{
				public CNCCircleCCToolBoxItem(string suffix) : base("CNCCircleCCToolBoxItem", "CircleSmallCounterClock.ico", suffix) { }
		}

		public class CNCSplineToolBoxItem : CNCToolBoxItem
		{
				public CNCSplineToolBoxItem(string suffix) : base("CNCSplineToolBoxItem", "SplineSmall.ico", suffix) { }
		}
}

/*
 * Defines a command that opens the cross reference view and makes it the active view, without
 * reading the current selection. It can also be run in batch as "view crossref". It is always
 * enabled and is offered everywhere except context menus. In batch mode it needs zero arguments
 * and an existing frame. Its icon uses the same embedded resource as the browse command.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Model;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.ResourceProvider;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Command <see cref="ICommand"/> to open the CrossReference View 
	/// </summary>
	[TypeGuid("{5ED0375D-1278-4af6-B4C8-29BEAFF95F43}")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_view_cross_reference_list.htm")]
	public class ViewCrossReferenceCommand : IStandardCommand
	{
		private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "crossref" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}
		
		public bool IsVisible(bool bContextMenu)
		{
			// The command is hidden only in context menus; there the selection-based browse
			// command appears instead when something is selected.
			return !bContextMenu;
		}

		public System.Drawing.Icon LargeIcon
		{
			// The small icon is reused for the large size.
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.CrossRefViewFactoryDescription; }
		}

		public string Name
		{
			get { return Strings.CrossRefViewFactoryName; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// The batch command takes no arguments, so any argument count above zero is rejected.
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			// Opening a view needs the interactive frame, so batch runs without one fail here.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			IView view = APEnvironment.Engine.Frame.OpenView(CrossReferenceViewFactory.TypeGuid, null);
			// OpenView can return null; only a view that actually opened is activated, and
			// otherwise the current active view stays as it is.
			if (view != null)
				APEnvironment.Engine.Frame.ActiveView = view;
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), CommandIconID);
			}
		}

		/// <summary>
		/// Since alias overlays for icons are currently not supported we have our own big and small icons representing the command
		/// </summary>
		private const string CommandIconID = "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico";

		public void RemovedFromUI()
		{
		}
		
		public Guid Category
		{
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}
}

/*
 * Defines the command that shows cross references for the identifier currently selected in an
 * editor. It can also be run in batch as "browse crossreferences". Common.GetSelection decides
 * whether the command is enabled and whether it shows in context menus. Execution goes through
 * Common.ShowCrossRefsForCurrentSelection, which resolves the selection and fills the cross
 * reference view. Both icon sizes come from one embedded resource.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ResourceProvider;
using PELTELOR.ElreVia.Core.Model;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.BrowsingHistory;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	[TypeGuid("{2D499D13-AF93-43b4-AFDA-E98349935B51}")]
	[AssociatedOnlineHelpTopic("core.CrossReferenceView.View.chm::/Cross_Reference_View.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_view_cross_reference_list.htm")]
	public class BrowseCrossReferences : IStandardCommand
	{
		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return  GUID_BROWSINGCOMMANDCATEGORY; }
		}
		
		public string Name
		{
			get { return Strings.BrowseCrossReferencesCommandName; }
		}

		public string Description
		{
			get { return Strings.BrowseCrossReferencesCommandDescription; }
		}

		public string ToolTipText
		{
			get { return Name; }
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
		
		public System.Drawing.Icon LargeIcon
		{
			// The small icon is reused for the large size, so both come from CommandIconID.
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			// Enabled reuses the context-menu check, so the command is disabled whenever the
			// selected expression is blank, even where IsVisible(false) shows it.
			get { return IsVisible(true); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (!bContextMenu)
				return true;

			string selectedExpression;
			Guid objectGuid;
			IPreCompileContext pcc;
			// The GUID and precompile context are fetched only because GetSelection requires them;
			// only the expression decides visibility.
			Common.GetSelection(out selectedExpression, out objectGuid, out pcc);
			return !string.IsNullOrWhiteSpace(selectedExpression);
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "browse", "crossreferences" };

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// The batch command takes no arguments, and any count above zero is rejected with the
			// expected count of 0.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			// Without a frame there is no UI to open the view in, so non-interactive batch runs
			// fail here.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			// Passing false marks a manual run, so the selection tracker resets and the lookup
			// happens even if that selection was already shown by auto-update.
			Common.ShowCrossRefsForCurrentSelection(false);
		}

		private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
		
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		
		private static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
	}
}

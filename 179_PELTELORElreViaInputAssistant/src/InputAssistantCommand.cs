#define DEBUG

using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.WatchList;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Command Class to invoke the Script Assistant
	/// </summary>
	[AssociatedOnlineHelpTopic("core.InputAssistant.SmartCoding.chm::/Input_Assistant.htm"), 
	 AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_input_assistant.htm"), 
	 TypeGuid("{1C74F00C-6A9B-47b9-99BE-E74B1D767545}")]
	public class InputAssistantCommand : IStandardCommand
	{
		#region ICommand Members
		/// <summary>
		/// The single batch keyword under which this command can be run from a script; ExecuteBatch
		/// accepts no arguments after it.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "inputassistant" };
		

		/// <summary>
		/// Create the arguments for execute in batch mode
		/// </summary>
		/// <returns>the arguments</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// The tooltip text
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		/// <summary>
		/// The command is visible in the GUI
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Outside context menus the command is always shown, so it stays reachable from the
			// main menu and toolbar even with no target; in a context menu it appears only over a
			// focused target.
			if (!bContextMenu)
			{
				return true;
			}
			return Target != null;
		}

		/// <summary>
		/// Large Icon
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Description
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Description");
			}
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputAssistant_Name");
			}
		}

		/// <summary>
		/// The command is enabled
		/// </summary>
		public bool Enabled
		{
			get
			{
				IInputAssistantTarget target = Target;
				// All four conditions are evaluated on every query, so a missing frame or primary
				// project greys the command out before ExecuteBatch would have to handle it.
				return APEnvironment.Engine.Frame != null
					 && target != null
					 && target.IsEnabled
					 && APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <summary>
		/// Execute command in batch mode
		/// </summary>
		/// <param name="arguments">arguments</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// The command takes no arguments; any argument count other than zero is rejected
			// rather than ignored.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			IFrame frame = APEnvironment.Engine.Frame;
			IInputAssistantTarget target = Target;
			int nProjectHandle = ProjectHandle;
			// A handle of -1 means no editor is in front and the focused target is not a watch
			// list, so there is no project to assist in and nothing is opened.
			if (frame != null && target != null
				&& target.IsEnabled && nProjectHandle > -1)
			{
				Guid objectGuid = Guid.Empty;

				// A target that names its own object takes precedence; only if it yields
				// Guid.Empty does the object of the front editor apply.
				if (target is IInputAssistantTarget2)
				{
					IInputAssistantTarget2 target2 = target as IInputAssistantTarget2;
					objectGuid = target2.InputAssistantGuid;
				}
				if (objectGuid == Guid.Empty)
					objectGuid = ObjectGuid;

				//Start Input Assistant
				InputAssistantDialog dialog = new InputAssistantDialog();
				dialog.Initialize(target, nProjectHandle, objectGuid);
				// Modal to the main frame form; Dispose runs only after the dialog is closed.
				dialog.ShowDialog(APEnvironment.FrameForm);
				dialog.Dispose();
			}
		}

		/// <summary>
		/// Will be called if the command has been added to the menu, toolbar, etc.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Will be called if the command has been removed from menu, toolbar, etc.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		#endregion

		#region IStandardCommand Members

		/// <summary>
		/// The small icon
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.InputAssistantSmall.ico");
			}
		}

		static readonly Guid GUID_SMARTCODINGCOMMANDCATEGORY = new Guid("{EF2C3A50-5BA7-4f7d-A0E1-E702DF97C610}");

		/// <summary>
		/// The category
		/// </summary>
		public Guid Category
		{
			get
			{
				return GUID_SMARTCODINGCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// The batch commands
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		/// <summary>
		/// Gets the input assistant target
		/// </summary>
		private static IInputAssistantTarget Target
		{
			get
			{
				IInputAssistantTarget target = UIHelper
					 .GetFirstFocusedUiElement<IInputAssistantTarget>();

				return target;
			}
		}

		/// <summary>
		/// Gets the project handle
		/// </summary>
		private static int ProjectHandle
		{
			get
			{
				System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
				// A watch list belongs to no editor object, so the primary project is used instead
				// of the front editor's project.
				if (Target is IWatchListView
					 && APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					//Watch List in foreground
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				}
				else
				{
					IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
					// -1 is the "no project" value tested by ExecuteBatch.
					if (view == null)
						return -1;
					return view.Editor.ProjectHandle;
				}
			}
		}

		/// <summary>
		/// Gets the object guid
		/// </summary>
		private static Guid ObjectGuid
		{
			get
			{
				System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
				// A watch list has no object of its own, so Guid.Empty is returned and the dialog
				// works without an object context.
				if (Target is IWatchListView)
					return Guid.Empty;
				else
				{
					IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
					if (view == null)
						return Guid.Empty;
					return view.Editor.ObjectGuid;
				}
			}
		}
	}

	/// <summary>
	/// Used only as the type key for resource lookups in the resource manager.
	/// </summary>
	internal class Strings
	{
	}
}

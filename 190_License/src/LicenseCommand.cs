using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Key;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using Waa.Utilities;

namespace License
{
	/// <summary>
	/// Command that opens the software license configuration dialog.
	/// </summary>
	[TypeGuid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}")]
	public class LicenseCommand : IStandardCommand
	{
		private static readonly string[] DummyBatchCommandIdentifiers = { "help", "license" };

		private static readonly Guid HelpMenuCategory = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");

		/// <summary>
		/// Command to be executed in batch mode identified by an array of strings.
		/// </summary>
		public string[] BatchCommand => DummyBatchCommandIdentifiers;

		/// <summary>
		/// ID of the group the command belongs to. Used for organizing commands in the UI.
		/// </summary>
		public Guid Category => HelpMenuCategory;

		/// <summary>
		/// Command description displayed e.g. in the tooltip or help system.
		/// </summary>
		public string Description => Strings.LicenseCommand_Description;

		/// <summary>
		/// Command name displayed e.g. in the status bar.
		/// </summary>
		public string Name => Strings.LicenseCommand_Caption;

		/// <summary>
		/// Command Tooltip displayed e.g. when hoovering command button.
		/// </summary>
		public string ToolTipText => Strings.LicenseCommand_Description;

		/// <summary>
		/// Command enabled. This allows to activate/deactivate UI elements (e.g. toolbar button).
		/// </summary>
		public bool Enabled => true;

		/// <summary>
		/// Preferred small icon displayed by UI elements (e.g. toolbar button).
		/// </summary>
		public Icon SmallIcon => Resources.Key;

		/// <summary>
		/// Preferred large icon displayed by UI elements (e.g. status bar).
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		/// <summary>
		/// Called after the command is added to the UI.
		/// Used to initialize the command and to register in other interfaces (e.g. context menu)
		/// </summary>
		public void AddedToUI()
		{ }

		/// <summary>
		/// Called before the command is removed from the UI.
		/// Used to unregister in other interfaces (e.g. context menu) and to cleanup.
		/// </summary>
		public void RemovedFromUI()
		{ }

		/// <summary>
		/// Invoked before displaying command in a UI component. Allows the command to decide if it should be visible at all.
		/// </summary>
		/// <param name="isContextMenu">Denotes if command is displayed in context-menu.</param>
		/// <returns>True if command is visible in the UI component, false if not.</returns>
		public bool IsVisible(bool isContextMenu)
		{
			// Shown only in regular menus, never in context menus.
			return !isContextMenu;
		}

		/// <summary>
		/// Provides the functionality of the menu item «Configure License».
		/// </summary>
		/// <param name="arguments">Subcommand argument.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// The command takes no arguments, matching the empty array from CreateBatchArguments.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// Without a frame there is no UI to host the dialog.
			if (AP.Engine.Frame == null)
			{
				// "license" command can be used only interactive
				throw new BatchInteractiveException(BatchCommand);
			}

			// The licence can only be changed with no project open. Otherwise the user is informed
			// and nothing changes.
			if (AP.Engine.Projects.PrimaryProject != null)
			{
				string message = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_OpenedProject);
				AP.Engine.MessageService.Information(message);
				return;
			}

			using (LicenseForm form = new LicenseForm())
			{
				// The dialog edits a copy, so cancelling leaves the installed licence untouched.
				form.LicenseKey = new LicenseKey(SoftwareInformation.Instance.License);

				var result = form.ShowDialog(SystemInstances.FrameForm);

				// The cast requires the registered ILicenseInfo to be this class. Any other
				// implementation throws InvalidCastException.
				LicenseInfo info = (LicenseInfo)AP.LicenseInfo;
				// Set for every outcome, including cancel and removal, so the default licence
				// dialog is not shown again.
				info.AlreadyTryConfigLicense = true;

				// Only OK with a valid key installs it. A failure to store is reported as an
				// error.
				if (result == DialogResult.OK && form.LicenseKey.IsValid)
				{
					try
					{
						SoftwareInformation.Instance.License = form.LicenseKey;
					}
					catch (InvalidOperationException)
					{
						AP.Engine.MessageService.Error(Strings.LicenseForm_LicenseUpdateError);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Creation of an argument-array to start a batch command.
		/// </summary>
		/// <returns>Argument-array.</returns>
		[SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
	}
}

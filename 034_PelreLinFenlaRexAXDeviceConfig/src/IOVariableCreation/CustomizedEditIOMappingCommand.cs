/*
 * Replaces the standard edit-IO-mapping command (matched by OriginalCommandGuid) so that running
 * it opens the customized mapping view instead. ExecuteBatch opens that view through
 * CustomizedEditIOMappingFactory, calls its public StartNode method by reflection with the first
 * selected node, then makes it the active view. Every other member forwards to the original
 * command unchanged.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.IOVariableCreation
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{D2C85CED-7B47-4FF3-82E6-3EA234A45CB1}")]
	internal class CustomizedEditIOMappingCommand : ICustomizedStandardCommand
	{
		/// <summary>
		/// Must match the name of a public instance method on the opened view's type, because it is
		/// resolved by reflection.
		/// </summary>
		private const string START_NODE = "StartNode";

		public Guid OriginalCommandGuid
		{
			get { return TypeGuidConstants.GUID_EDIT_IO_MAPPING_EDITOR_COMMAND; }
		}

		public void AddedToUI(ICommand originalCommand)
		{
			originalCommand.AddedToUI();
		}

		public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			return new string[] { };
		}

		public void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			// The command takes no arguments and needs an interactive frame; without a frame, a
			// BatchInteractiveException is thrown.
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(originalCommand.BatchCommand);
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				// Opening by the factory's TypeGuid routes view creation through
				// CustomizedEditIOMappingFactory.Create.
				var view = APEnvironment.Engine.Frame.OpenView(CustomizedEditIOMappingFactory.TypeGuid, null);
				if (view != null)
				{
					var nodes = project.SelectedSVNodes;
					if (nodes.Length > 0)
					{
						// Only the first selected node is passed, even when several nodes are
						// selected.
						ReflectionUtility.InvokeMethod(START_NODE, view, view.GetType(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, nodes[0]);
					}
					else
					{
						// With nothing selected, a one-element array holding null stands in for
						// the node argument.
						ReflectionUtility.InvokeMethod(START_NODE, view, view.GetType(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, new object[1]);
					}
					APEnvironment.Engine.Frame.ActiveView = view;
				}
			}
		}

		/// <summary>
		/// The remaining members pass the original command's values through.
		/// </summary>
		public string[] GetBatchCommand(ICommand originalCommand)
		{
			return originalCommand.BatchCommand;
		}

		public Guid GetCategory(ICommand originalCommand)
		{
			return originalCommand.Category;
		}

		public string GetDescription(ICommand originalCommand)
		{
			return originalCommand.Description;
		}

		public bool GetEnabled(ICommand originalCommand)
		{
			return originalCommand.Enabled;
		}

		public System.Drawing.Icon GetLargeIcon(ICommand originalCommand)
		{
			return originalCommand.LargeIcon;
		}

		public string GetName(ICommand originalCommand)
		{
			return originalCommand.Name;
		}

		public System.Drawing.Icon GetSmallIcon(ICommand originalCommand)
		{
			return originalCommand.SmallIcon;
		}

		public string GetToolTipText(ICommand originalCommand)
		{
			return originalCommand.ToolTipText;
		}

		public bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			return originalCommand.IsVisible(bContextMenu);
		}

		public void RemovedFromUI(ICommand originalCommand)
		{
			originalCommand.RemovedFromUI();
		}
	}
}

/*
 * Builds the edit-IO-mapping view by creating the original factory's view and then rewiring its
 * mapping tree table. Create reaches the private tree table by reflection and removes the table's
 * existing MouseUp handlers through its internal event list. It then subscribes OnMouseUp in their
 * place. A right click on a focused node opens the frame's context menu, filtered by
 * CanExecuteStandardCommand. That filter always admits IOVariableCreationCommand and asks the
 * active view's own CanExecuteStandardCommand for every other command.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.IOVariableCreation
{
	[TypeGuid("{15E5DB0C-579B-4824-A24E-668DB69A63F2}")]
	public class CustomizedEditIOMappingFactory : PELTELOR.ElreVia.Core.Views.IViewFactory
	{
		/// <summary>
		/// These strings must match member names on the reflected view and control types; a
		/// mismatch fails at run time.
		/// </summary>
		private const string CAN_EXECUTE_STANDARD_COMMAND = "CanExecuteStandardCommand";
		private const string MAPPING_TREE_TABLE = "_mappingTreeTable";
		private const string MOUSE_UP = "MouseUp";
		private const string EVENT_MOUSE_UP = "EventMouseUp";
		private const string EVENTS = "Events";

		public static Guid TypeGuid
		{
			get
			{
				// Reads this class's own TypeGuid attribute, so the value always matches the
				// attribute above.
				return ((TypeGuidAttribute)typeof(CustomizedEditIOMappingFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		public string Name
		{
			get { return Resources.Resource.COMMAND_EDIT_IO_MAPPING_NAME; }
		}

		public string Description
		{
			get { return Resources.Resource.COMMAND_EDIT_IO_MAPPING_DESCRIPTION; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			// Reuses SmallIcon, so both icons are null.
			get { return SmallIcon; }
		}

		public PELTELOR.ElreVia.Core.Views.IView Create()
		{
			PELTELOR.ElreVia.Core.Views.IView view = null;
			// If the original factory is not registered, Create returns null.
			var originalFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetViewFactory(TypeGuidConstants.GUID_EDIT_IO_MAPPING_FACTORY_GUID);
			if (originalFactory != null)
			{
				view = originalFactory.Create();
				var table = ReflectionUtility.GetField(MAPPING_TREE_TABLE, view, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null) as TreeTableView;
				if (table != null)
				{
					// Removes the whole delegate stored under the MouseUp key, which drops every
					// earlier MouseUp handler on the table. Only then is OnMouseUp added, leaving
					// it as the sole MouseUp handler.
					var eventList = table.GetType().GetProperty(EVENTS, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table, null) as EventHandlerList;
					var eventObj = table.GetType().GetEvent(MOUSE_UP).DeclaringType.GetField(EVENT_MOUSE_UP, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).GetValue(table);
					eventList.RemoveHandler(eventObj, eventList[eventObj]);

					table.MouseUp += OnMouseUp;
				}
			}

			return view;
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The table is looked up on the active view rather than taken from sender. This
				// assumes the right-clicked table belongs to that view.
				var view = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView;
				var table = ReflectionUtility.GetField(MAPPING_TREE_TABLE, view, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null) as TreeTableView;
				if (table != null && table.FocusedNode != null)
				{
					try
					{
						var canexexutecallback = new PELTELOR.ElreVia.Core.Views.ContextMenuFilterCallback(CanExecuteStandardCommand);
						// A failure while showing the menu is logged and not rethrown.
						APEnvironment.Engine.Frame.DisplayContextMenu(System.Guid.Empty, null, canexexutecallback, table, e.Location);
					}
					catch (Exception ex)
					{
						LogWrapper.Error(this.ToTypeFullName(), string.Format("Context menu exception:\n{0}", ex.Message), null);
					}
				}
			}
		}

		private bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// The IO variable creation command is always shown in the menu.
			if (commandGuid.Equals(IOVariableCreationCommand.TypeGuid))
			{
				return true;
			}

			var view = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView;
			// The reflected result is cast straight to bool.
			return (bool)ReflectionUtility.InvokeMethod(CAN_EXECUTE_STANDARD_COMMAND, view, view.GetType(),
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, commandGuid);
		}

		/// <summary>
		/// Gets the log wrapper.
		/// </summary>
		/// <value>
		/// The log wrapper.
		/// </value>
		protected ILogWrapper LogWrapper { get { return APEnvironment.LogWrapper; } }
	}
}

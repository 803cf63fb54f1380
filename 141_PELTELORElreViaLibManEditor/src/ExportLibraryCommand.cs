/*
 * Standard command that exports the library from the library manager editor in front. Enabled
 * requires a frame, a front view that is a library manager control, and that control's CanExport.
 * ExecuteBatch takes no arguments, needs an interactive frame and hands the work to the control's
 * Export method.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{4FF87F84-9524-45E9-A19F-A6B3C55C59FA}")]
	public class ExportLibraryCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
	{
		public string[] BatchCommand
		{
			get
			{
				return ExportLibraryCommand.BATCH_COMMAND;
			}
		}

		public string Description
		{
			get
			{
				return Strings.ExportLibraryCommand_Description;
			}
		}

		public bool Enabled
		{
			get
			{
				// Each missing link in the chain (frame, front view, library manager control)
				// gives false, as does a control that cannot export.
				bool result;
				if (APEnvironment.Engine.Frame != null)
				{
					if (APEnvironment.Engine.Frame.EditorViewInFront != null)
					{
						bool flag = APEnvironment.Engine.Frame.EditorViewInFront is LibManControl;
						result = (flag && ((LibManControl)APEnvironment.Engine.Frame.EditorViewInFront).CanExport);
						return result;
					}
				}
				result = false;
				return result;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Name
		{
			get
			{
				return Strings.ExportLibraryCommand_Name;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				// Returns no icon, and LargeIcon reuses this value.
				return null;
			}
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void ExecuteBatch(string[] arguments)
		{
			bool flag = arguments == null;
			if (flag)
			{
				throw new ArgumentNullException("arguments");
			}
			// Any argument at all is rejected; the exception reports the count given against the
			// zero allowed.
			bool flag2 = arguments.Length != 0;
			if (flag2)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			bool flag3 = APEnvironment.Engine.Frame == null;
			if (flag3)
			{
				throw new BatchInteractiveException(this.BatchCommand);
			}
			LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			Debug.Assert(libManControl != null);
			libManControl.Export();
		}

		/// <summary>
		/// Context menus show the command only while the library tree has focus; other menus need
		/// only a library manager editor in front.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			bool result;
			if (bContextMenu)
			{
				result = (libManControl != null && libManControl.IsLibraryTreeFocused);
			}
			else
			{
				result = (libManControl != null);
			}
			return result;
		}

		public ExportLibraryCommand()
		{
		}

		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"libman",
			"export"
		};
	}
}

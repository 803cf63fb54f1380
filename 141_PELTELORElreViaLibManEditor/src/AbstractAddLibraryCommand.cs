/*
 * Adds libraries and placeholder libraries to the library manager editor in front, from batch
 * arguments in either of two formats. ExecuteBatch parses the arguments and opens a compound undo
 * action. ExecuteChecked picks the new format when parsing gives a list and the old format when it
 * gives null. Both paths return the item ids that were created, and placeholders under those items
 * are then resolved. Subclasses supply the batch command words and whether the command is offered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	public abstract class AbstractAddLibraryCommand : AbstractLibraryCategoryCommand
	{
		/// <summary>
		/// In a context menu the command shows only while the library tree has focus; elsewhere it
		/// only needs a library manager editor in front and IsCommandAvailable.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			bool flag = libManControl != null;
			bool result;
			if (bContextMenu)
			{
				result = (flag && libManControl.IsLibraryTreeFocused && this.IsCommandAvailable);
			}
			else
			{
				result = (flag && this.IsCommandAvailable);
			}
			return result;
		}

		/// <summary>
		/// Reuses the small icon, so both sizes come from the same resource.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractAddLibraryCommand), "PELTELOR.ElreVia.LibManEditor.Resources.AddLibrary.ico");
			}
		}

		public abstract string[] BatchCommand { get; }

		protected abstract bool IsCommandAvailable { get; }

		protected AbstractAddLibraryCommand()
		{
		}

		public void ExecuteBatch(string[] arguments)
		{
			// Validation runs before anything is parsed or any undo action is opened.
			bool flag = arguments == null;
			if (flag)
			{
				throw new ArgumentNullException("arguments");
			}
			// Without a frame there is no editor to add to, so interactive-only use is reported
			// with BatchInteractiveException.
			bool flag2 = APEnvironment.Engine.Frame == null;
			if (flag2)
			{
				throw new BatchInteractiveException(this.BatchCommand);
			}
			LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			Debug.Assert(libManControl != null);
			// A null result here means the arguments are not in the new format, and ExecuteChecked
			// then falls back to the old format.
			IEnumerable<AbstractAddInfo> addInfo = AbstractAddInfo.ParseBatchArgumentsList(this.BatchCommand, arguments);
			IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(libManControl.ProjectHandle);
			// All additions from one batch call go into one compound undo action. The finally
			// block reloads the control and closes the action even when an addition throws.
			undoManager.BeginCompoundAction(string.Empty);
			try
			{
				AbstractAddLibraryCommand.ExecuteChecked(arguments, addInfo, libManControl);
			}
			finally
			{
				libManControl.Reload();
				undoManager.EndCompoundAction();
			}
		}

		private static void ExecuteChecked(string[] arguments, IEnumerable<AbstractAddInfo> addInfo, LibManControl control)
		{
			IEnumerable<long> itemIds;
			// The format is chosen by whether parsing produced an info list. Placeholder
			// resolution runs for the ids from either path.
			if (addInfo == null)
			{
				itemIds = AbstractAddLibraryCommand.ExecuteBatchOldParameterFormat(arguments, control);
			}
			else
			{
				itemIds = AbstractAddLibraryCommand.ExecuteBatchNewParameterFormat(control, addInfo);
			}
			AbstractAddLibraryCommand.ResolveUnboundPlaceholdersFor(control, itemIds);
		}

		public static void ResolveUnboundPlaceholdersFor(LibManControl control, IEnumerable<long> itemIds)
		{
			// Null ids do nothing. Ids that Find no longer locates are skipped, so a failed
			// addition does not stop the resolution of the others.
			bool flag = itemIds == null;
			if (!flag)
			{
				ILibManObject libManObject = control.GetLibManObject(false);
				foreach (long id in itemIds)
				{
					ILibManItem libManItem = libManObject.Find(id);
					bool flag2 = libManItem != null;
					if (flag2)
					{
						APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(libManObject.MetaObject.ProjectHandle, libManObject.MetaObject.ObjectGuid, libManItem, null);
					}
				}
			}
		}

		/// <summary>
		/// Handles each info on its own and joins the returned ids in input order; a null result
		/// from the control adds nothing to the list.
		/// </summary>
		private static IEnumerable<long> ExecuteBatchNewParameterFormat(LibManControl control, IEnumerable<AbstractAddInfo> addInfos)
		{
			List<long> list = new List<long>();
			foreach (AbstractAddInfo abstractAddInfo in addInfos)
			{
				// Starts empty so that info types other than library and placeholder add no ids.
				IEnumerable<long> enumerable = new long[0];
				bool flag = abstractAddInfo is AddLibraryInfo;
				if (flag)
				{
					AddLibraryInfo addLibraryInfo = (AddLibraryInfo)abstractAddInfo;
					enumerable = control.AddManagedLibraries(new string[]
					{
						addLibraryInfo.Library
					}, new string[]
					{
						addLibraryInfo.Namespace
					}, false);
				}
				else
				{
					bool flag2 = abstractAddInfo is AddPlaceholderInfo;
					if (flag2)
					{
						AddPlaceholderInfo addPlaceholderInfo = (AddPlaceholderInfo)abstractAddInfo;
						enumerable = control.AddPlaceholderLibraries(new string[]
						{
							addPlaceholderInfo.Placeholder
						}, new string[]
						{
							addPlaceholderInfo.DefaultResolution
						}, new string[]
						{
							addPlaceholderInfo.Namespace
						});
						// A redirection is set only when the add returned exactly one id and that
						// id is not -1. For example, a result of {-1} or {5, 6} leaves the
						// redirection unset.
						bool flag3 = addPlaceholderInfo.Redirection != null && enumerable != null && enumerable.Count<long>() == 1 && enumerable.First<long>() != -1L;
						if (flag3)
						{
							try
							{
								// The redirection needs the ILibManObject5 interface; when the
								// object lacks it, nothing is set, but the control is still saved
								// in the finally block.
								ILibManObject5 libManObject = control.GetLibManObject(true) as ILibManObject5;
								bool flag5 = libManObject != null;
								if (flag5)
								{
									libManObject.PlaceholderRedirection.SetRedirectedPlaceholderResolution(addPlaceholderInfo.Placeholder, addPlaceholderInfo.Redirection);
								}
							}
							finally
							{
								control.Save(true);
							}
						}
					}
				}
				bool flag6 = enumerable != null;
				if (flag6)
				{
					list.AddRange(enumerable);
				}
			}
			return list;
		}

		/// <summary>
		/// Splits the arguments into libraries and placeholder specs, then adds all libraries first
		/// in one call and each placeholder in its own call.
		/// </summary>
		private static IEnumerable<long> ExecuteBatchOldParameterFormat(string[] arguments, LibManControl control)
		{
			LList<string> libraries = new LList<string>();
			LList<string[]> placeholders = new LList<string[]>();
			for (int i = 0; i < arguments.Length; i++)
			{
				string text = arguments[i];
				// A leading "#" marks a placeholder spec, which ParsePlaceholderSpec splits into a
				// pair of strings; any other argument is a library.
				bool flag = text.StartsWith("#");
				if (flag)
				{
					string item;
					string value;
					Common.ParsePlaceholderSpec(text, out item, out value);
					placeholders.Add(new string[]
					{
						item,
						value
					});
				}
				else
				{
					libraries.Add(text);
				}
			}
			List<long> list = new List<long>();
			// The namespace array has one null entry per library. For arguments {"LibA", "#spec",
			// "LibB"}, LibA and LibB are added here before the spec, whatever their order in the
			// input.
			long[] itemIds = control.AddManagedLibraries(libraries.ToArray(), new string[libraries.Count], true);
			bool flag2 = itemIds != null;
			if (flag2)
			{
				list.AddRange(itemIds);
			}
			// Each spec's first string is passed as the placeholder and its second as the default
			// resolution, with a null namespace.
			foreach (string[] placeholderSpec in placeholders)
			{
				itemIds = control.AddPlaceholderLibraries(new string[]
				{
					placeholderSpec[0]
				}, new string[]
				{
					placeholderSpec[1]
				}, new string[1]);
				bool flag3 = itemIds != null;
				if (flag3)
				{
					list.AddRange(itemIds);
				}
			}
			return list;
		}
	}
}

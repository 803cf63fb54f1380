/*
 * Changes the set/reset mode of one pin as an undoable action, and offers three radio-style toggle
 * commands, None, Set and Reset, for the user interface and for batch scripts. SetResetAction
 * keeps the pin's id with its old and new mode, and writes one or the other on Undo and Redo. Each
 * command asks the focused CFC editor whether its mode is checked or enabled. When run in batch, a
 * command passes its mode to that editor.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
	using System;
	using System.Diagnostics;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.OnlineHelp;

	using PELTELOR.ElreVia.CFCObject;


	/// <summary>
	/// Undoable change of one pin's set/reset mode, keyed by item id; each step looks the pin up
	/// again through the modifiable implementation object.
	/// </summary>
	internal class SetResetAction : AbstractAction
	{
		private long _nItemId;
		private SetReset _oldSetReset, _newSetReset;

		/// <summary>
		/// Captures the pin's current mode as the undo value, so it must be built before the change
		/// is applied; the asserts exist only in debug builds, so a missing or non-pin id would end
		/// in a NullReferenceException when reading SetReset.
		/// </summary>
		public SetResetAction(IHost host, long nItemId, SetReset setReset)
			: base(host)
		{
			_nItemId = nItemId;
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCPin pin = implObj.Find(_nItemId) as ICFCPin;
			Debug.Assert(pin != null);
			Debug.Assert(pin.HasSetReset);
			_oldSetReset = pin.SetReset;
			_newSetReset = setReset;
		}

		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Restores the captured mode and returns the changed item id in a one-element array.
		/// </summary>
		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCPin pin = implObj.Find(_nItemId) as ICFCPin;
			Debug.Assert(pin != null);
            Debug.Assert(pin.HasSetReset);
			pin.SetReset = _oldSetReset;
			return new long[] { _nItemId };
		}

		/// <summary>
		/// Writes the stored new mode regardless of the current one, so repeated calls leave the
		/// same result.
		/// </summary>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCPin pin = implObj.Find(_nItemId) as ICFCPin;
			Debug.Assert(pin != null);
            Debug.Assert(pin.HasSetReset);
			pin.SetReset = _newSetReset;
			return new long[] { _nItemId };
		}
	} // class SetResetAction


	/// <summary>
	/// Radio-style toggle selecting SetReset.None on the focused editor; the Set and Reset commands
	/// below repeat this shape with their own value, texts, icon and batch words.
	/// </summary>
	[TypeGuid("{B67D035F-4F87-4e69-BCB8-ED7807DF818D}")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/None.htm")]
	public class SetResetNoneCommand : IToggleCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		//IToggleCommand
		public bool RadioCheck
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// False without a focused editor; otherwise the editor's IsSetReset decides.
		/// </summary>
		public bool Checked
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.IsSetReset(SetReset.None);
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Context menus need a focused editor; other places show the command whenever a CFC object
		/// is being edited.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		//ICommand
		public string Description
		{
			get
			{
				return Strings.SetResetNoneCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.SetResetNoneCommand_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSetReset(SetReset.None);
			}
		}

		/// <summary>
		/// Batch scripts reach this command with the words cfc setreset none and no extra
		/// arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]{"cfc", "setreset", "none"};

		/// <summary>
		/// Null arguments throw ArgumentNullException and any extra argument throws, e.g. two
		/// arguments report count 2 against 0 expected; with no focused editor the call does
		/// nothing.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetReset(SetReset.None);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// Loaded from the resource manager on every access; LargeIcon returns the same
				// small icon.
				return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetNoneSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
	} // class SetResetNoneCommand

	/// <summary>
	/// Toggle for SetReset.Set, built like the None command.
	/// </summary>
	[TypeGuid("{818368CB-9BE2-4fd4-B5C2-7B38820B304E}")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/S_Set.htm")]
	public class SetResetSetCommand : IToggleCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		//IToggleCommand
		public bool RadioCheck
		{
			get
			{
				return true;
			}
		}

		public bool Checked
		{
			get
			{
				// Checked and Enabled fall back to false when no editor has focus.
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.IsSetReset(SetReset.Set);
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		//ICommand
		public string Description
		{
			get
			{
				return Strings.SetResetSetCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.SetResetSetCommand_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSetReset(SetReset.Set);
			}
		}

		/// <summary>
		/// Batch words: cfc setreset set, with no further arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]{"cfc", "setreset", "set"};

		/// <summary>
		/// Rejects null or non-empty arguments before applying Set to the focused editor, if any.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetReset(SetReset.Set);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetSetSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
	} //SetResetSetCommand

	/// <summary>
	/// Toggle for SetReset.Reset, built like the None command.
	/// </summary>
	[TypeGuid("{AE8B8369-9A02-4114-B1DD-DC5D4F5FE820}")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/R_Reset.htm")]
	public class SetResetResetCommand : IToggleCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		//IToggleCommand
		public bool RadioCheck
		{
			get
			{
				return true;
			}
		}

		public bool Checked
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.IsSetReset(SetReset.Reset);
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		//ICommand
		public string Description
		{
			get
			{
				return Strings.SetResetResetCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.SetResetResetCommand_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSetReset(SetReset.Reset);
			}
		}

		/// <summary>
		/// Batch words: cfc setreset reset.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]{"cfc", "setreset", "reset"};

		/// <summary>
		/// Same argument checks as the other two commands; applies Reset only when an editor has
		/// focus.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetReset(SetReset.Reset);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetResetSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}

		public String[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
	} //SetResetResetCommand

} // namespace PELTELOR.ElreVia.CFCEditor

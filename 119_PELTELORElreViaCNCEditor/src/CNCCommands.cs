/*
 * Defines the command plumbing for the CNC editor: an abstract command base that stores name,
 * description, argument count and icon, a toggle variant, and a command that flips whether the
 * active CNC editor shows the preprocessed path. Every UI query (Enabled, IsVisible, Checked) and
 * every batch call looks up the active CNC editor afresh through CmdHelpers. It then hands that
 * editor, possibly null, to an abstract Do hook. ExecuteBatch checks the argument count against
 * the count fixed at construction, and CreateBatchArguments asserts that the subclass produced
 * exactly that many.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.CNCEditor
{
	public abstract class CNCBaseCommand
	{
		#region IBaseCommand Members

		/// <summary>
		/// nArgs is the exact number of batch arguments the command accepts: ExecuteBatch rejects
		/// both fewer and more, and CreateBatchArguments asserts its output has this length.
		/// </summary>
		public CNCBaseCommand(string stName, string stDesc, int nArgs, Icon icon)
		{
			m_stName = stName;
			m_stDesc = stDesc;
			m_nArgs = nArgs;
			m_icon = icon;
		}

		public void AddedToUI() { }

		public void RemovedFromUI() { }

		public Guid Category
		{
			get { return CNCCommandCategory.Guid; }
		}

		public string Name
		{
			get { return m_stName; }
		}

		public string Description
		{
			get { return m_stDesc; }
		}

		public string ToolTipText
		{
			get { return Description; }
		}

		public Icon SmallIcon
		{
			get { return m_icon; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// Evaluated on every read rather than cached, so the result follows whichever CNC editor
		/// is active at that moment.
		/// </summary>
		public bool Enabled
		{
			get { return DoIsEnabled(CmdHelpers.GetActiveCNCEditor()); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return DoIsVisible(bContextMenu, CmdHelpers.GetActiveCNCEditor());
		}

		public string[] BatchCommand { get { return null; } }

		/// <summary>
		/// The argument count must equal the constructor's nArgs exactly: with nArgs 0, an empty
		/// array passes and a one-element array throws BatchTooManyArgumentsException. The count
		/// checks run even when the execution itself is then skipped.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length < m_nArgs)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, m_nArgs);

			if (arguments.Length > m_nArgs)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, m_nArgs);

			if (APEnvironment.Engine.Frame != null)  // No execution in Script Language Editor.
				DoExecuteBatch(arguments, CmdHelpers.GetActiveCNCEditor());
		}

		public string[] CreateBatchArguments()
		{
			ICNCEditorI ce = CmdHelpers.GetActiveCNCEditor();
			string[] args = DoCreateBatchArguments(ce);
			Trace.Assert(args.Length == m_nArgs);  // This would be a bug in the derivate.
			return args;
		}
		#endregion

		#region Protected Methods

		protected abstract bool DoIsEnabled(ICNCEditorI activeEditor);

		protected abstract bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor);

		protected abstract string[] DoCreateBatchArguments(ICNCEditorI activeEditor);

		protected abstract void DoExecuteBatch(string[] arguments, ICNCEditorI activeEditor);
		#endregion

		#region Private Members
		private string m_stName;
		private string m_stDesc;
		private int m_nArgs;
		private Icon m_icon;
		#endregion
	}

	public abstract class CNCToggleCommand : CNCBaseCommand
	{
		public CNCToggleCommand(string stName, string stDesc, int nArgs, Icon icon)
			: base(stName, stDesc, nArgs, icon) { }

		#region IToggleCommand Members

		public bool RadioCheck
		{
			get { return false; }
		}

		public bool Checked
		{
			get
			{
				ICNCEditorI ce = CmdHelpers.GetActiveCNCEditor();
				return DoIsChecked(ce);
			}
		}

		/// <summary>
		/// Subclasses derive the check state from the active editor, which is null when no CNC
		/// editor is active.
		/// </summary>
		protected abstract bool DoIsChecked(ICNCEditorI activeEditor);
		#endregion
	}

	/// <summary>
	/// Command to enable preprocessors.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_show_preprocessed_path.htm")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_show_preprocessed_path.htm")]
	[TypeGuid("{06EA453D-5927-49a6-9401-9655164F6843}")]
	public class ShowPreprocessedPathCommand : CNCToggleCommand, IToggleCommand, ICommand
	{
		public ShowPreprocessedPathCommand()
			: base(Strings.Cmd_ShowPreprocessedPath_Name, Strings.Cmd_ShowPreprocessedPath_Desc, 0,
				MiscHelpers.LoadIcon(@"Preprocessors.ico"))
		{ }

		/// <summary>
		/// Enabled only while a CNC editor is active and its settings support the preprocessor
		/// format; DoExecuteBatch relies on this to receive a non-null editor.
		/// </summary>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor)
		{
			return activeEditor != null && activeEditor.Settings.IsPreProcsFormatSupported();
		}

		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor)
		{
			// Hidden in context menus, and whenever no CNC editor is active.
			return !bContextMenu && activeEditor != null;
		}

		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce)
		{
			Trace.Assert(ce != null);  // We check IsEnabled in DoIsEnabled.
			// Flips the flag, so running the command twice restores the original setting.
			ce.ShowPreprocessedPath = !ce.ShowPreprocessedPath;
		}

		protected override string[] DoCreateBatchArguments(ICNCEditorI ce)
		{
			// Returns zero arguments, matching the 0 passed to the base constructor, so the length
			// assertion in CreateBatchArguments holds.
			return new string[0] { };
		}

		protected override bool DoIsChecked(ICNCEditorI ce)
		{
			// Reports unchecked when no editor is active.
			return ce != null && ce.ShowPreprocessedPath;
		}
	}
}

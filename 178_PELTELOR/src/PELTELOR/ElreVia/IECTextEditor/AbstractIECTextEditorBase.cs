using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Base control for IEC text editors. Every extension point returns a neutral default, such as
	/// null, false, zero or an empty array, so subclasses only override what they support.
	/// </summary>
	public class AbstractIECTextEditorBase : UserControl,
		InputAssistant.IInputAssistantTarget4, Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		#region Virtual extension methods

		/// <summary>
		/// Returns the <see cref="InlineMonitoring"/> object or <c>null</c> when
		/// inline-monitoring is not supported by this instance.
		/// </summary>
		/// <value>
		/// The <see cref="InlineMonitoring"/> object or <c>null</c> when
		/// inline-monitoring is not supported by this instance.
		/// </value>
		public virtual InlineMonitoring InlineMonitoring
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the text document containing the text of the object being edited.
		/// </summary>
		/// <param name="bToModify">
		/// <c>true</c> if datas of the resulting text document are going to be modified,
		/// <c>false</c> if not.
		/// </param>
		/// <returns>The <see cref="TextDocument.ITextDocument"/> object or null.</returns>
		/// <remarks>Has to be overridden if used.</remarks>
		public virtual TextDocument.ITextDocument GetTextDocument(bool bToModify)
		{
			return null;
		}

		/// <summary>
		/// Gets the current selection or cursor position.
		/// </summary>
		/// <param name="nOffset">An offset zero-based, or -1 when no current selection.</param>
		/// <param name="nLength">An length, zero means cursor position (no selection).</param>
		/// <remarks>Has to be overridden if used.</remarks>
		public virtual void GetSelection(out int nOffset, out int nLength)
		{
			// The base reports offset 0 with length 0, a cursor at the document start, and not -1.
			// GetOnlineHelpKeyword therefore still runs if only GetTextDocument is overridden.
			nOffset = 0;
			nLength = 0;
		}

		/// <summary>
		/// Returns the list of items that shall be displayed inside the IntelliSense window.
		/// </summary>
		/// <param name="stAccessPath">The access path of the identifier for which the list should be returned.</param>
		/// <param name="bParameter">Whether we are completing a function call.</param>
		/// <param name="bIncludeKeywordsIfAppropriate">Output parameter indicating whether to include keyword items.</param>
		/// <returns>An array of items that shall be displayed inside the IntelliSense window.</returns>
		public virtual Controls.Controls.IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
		{
			bIncludeKeywordsIfAppropriate = false;
			return null;
		}

		/// <summary>
		/// Returns the desired mode for auto-indent.
		/// </summary>
		public virtual AutoIndent AutoIndent
		{
			get { return AutoIndent.None; }
		}

		/// <summary>
		/// The number of space characters to insert for one indent-level.
		/// </summary>
		public virtual int IndentSize
		{
			get { return 0; }
		}

		/// <summary>
		/// Whether IntelliSense should be supported or not.
		/// </summary>
		/// <remarks>
		/// If returns true, GetIntelliSenseItems will be called when an identifier has been typed.
		/// </remarks>
		public virtual bool EnableIntelliSense
		{
			get { return true; }
		}

		/// <summary>
		/// Whether CoolIntelliSense shall be enabled or not.
		/// </summary>
		/// <remarks>
		/// If returns true, the IsInCoolIntelliSense method will be called to determine at which places CoolIntelliSense is desired.
		/// </remarks>
		public virtual bool EnableCoolIntelliSense
		{
			get { return true; }
		}
		
		/// <summary>
		/// Whether implicitly declared variables should be transformed when typing in
		/// a declaration line.
		/// </summary>
		/// <remarks>
		/// If returns true, TransformDeclLine will be called while typing in a declaration line.
		/// </remarks>
		public virtual bool EnableAutoTransformDeclLine
		{
			get { return false; }
		}

		/// <summary>
		/// Get the supported input assistant categories of this instance.
		/// </summary>
		/// <returns>An array of supported input assistant categories.</returns>
		/// <remarks>
		/// In the superclass this returns an emtpy array, which means do not show input assistant.
		/// </remarks>
		public virtual InputAssistant.IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// An empty array, not null, is the signal to show no input assistant at all.
			return new InputAssistant.IInputAssistantCategory[0];
		}

		/// <summary>
		/// Gets the argument formatter for actions.
		/// </summary>
		public virtual InputAssistant.IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			// Each access creates a new formatter, so callers should keep the instance they get
			// rather than read the property again.
			get { return APEnvironment.CreateSTActionArgumentsFormatter(); }
		}

		/// <summary>
		/// Gets the argument formatter for functions.
		/// </summary>
		public virtual InputAssistant.IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return APEnvironment.CreateSTFunctionArgumentsFormatter(); }
		}

		/// <summary>
		/// Gets the argument formatter for function blocks.
		/// </summary>
		public virtual InputAssistant.IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return APEnvironment.CreateSTFunctionBlockArgumentsFormatter(); }
		}

		/// <summary>
		/// Gets the argument formatter for methods.
		/// </summary>
		public virtual InputAssistant.IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get { return APEnvironment.CreateSTMethodArgumentsFormatter(); }
		}

		/// <summary>
		/// Gets the argument formatter for programs.
		/// </summary>
		public virtual InputAssistant.IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get { return APEnvironment.CreateSTProgramArgumentsFormatter(); }
		}

		/// <summary>
		/// Is called when the popup menu has been submitted by the
		/// user to insert a selected item to the current text position.
		/// </summary>
		/// <param name="stText">
		/// Text proposal that should be inserted to the current text position.
		/// </param>
		public virtual void InputAssistantCompleted(string stText)
		{ }

		/// <summary>
		/// Is called when the popup menu has been submitted by the
		/// user to insert the selected item to the current text position.
		/// </summary>
		/// <param name="stItem">
		/// The selected item of the pop-up list.
		/// </param>
		/// <param name="stArguments">
		/// The arguments to be inserted after the item name.
		/// </param>
		/// <param name="category">
		/// The input assistant category for the object of the selected proposal.
		/// </param>
		public virtual void InputAssistantCompleted(string stItem, string stArguments, InputAssistant.IInputAssistantCategory2 category)
		{ }

		/// <summary>
		/// Is called when the popup menu has been submitted by the
		/// user to insert the selected item to the current text position.
		/// </summary>
		/// <param name="stItem">
		/// The selected item of the pop-up list.
		/// </param>
		/// <param name="stArguments">
		/// The arguments to be inserted after the item name.
		/// </param>
		/// <param name="category">The category of which the item was taken from.</param>
		/// <param name="item">The item actually completed.</param>
		public virtual void InputAssistantCompleted(string stItem, string stArguments, InputAssistant.IInputAssistantCategory2 category, InputAssistant.IInputAssistantItem item)
		{ }

		/// <summary>
		/// Returns whether we're editing a declaration.
		/// </summary>
		/// <returns>True if we're editing a declaration, false otherwise.</returns>
		public virtual bool IsDeclarationEditor()
		{
			return false;
		}

		#endregion

		#region Other virtual methods

		/// <summary>
		/// Returns whether input assistant is enabled for this instance.
		/// </summary>
		/// <remarks>
		/// In the superclass this returns true.
		/// </remarks>
		public virtual bool IsEnabled
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the input assistant plugin-guid, which selects the type of
		/// proposal generation, e.g. APGlobalConstants.CompleteIGuid.
		/// </summary>
		/// <remarks>
		/// In the superclass this returns Guid.Empty in get-accessor, and does nothing
		/// in set-accessor.
		/// </remarks>
		public virtual Guid InputAssistantGuid
		{
			// Guid.Empty selects no proposal generation, and the setter discards values, so a
			// subclass must override both accessors to store a plugin guid.
			get { return Guid.Empty; }
			set { }
		}

		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// Returns the keyboard keyword which is used to search for online help.
		/// </summary>
		/// <returns>The keyboard keyword to be used for Online help search.</returns>
		/// <remarks>
		/// In the superclass this method determines the keyword from the text at the
		/// text position or from a selection.
		/// </remarks>
		public virtual string GetOnlineHelpKeyword()
		{
			// The document is requested with false because it is only read here.
			TextDocument.ITextDocument doc = GetTextDocument(false);
			// Without an overridden GetTextDocument there is no text, so help search gets no
			// keyword.
			if (doc == null)
			{
				return null;
			}

			int nOffset, nLength;
			GetSelection(out nOffset, out nLength);
			// A negative offset means there is no selection or cursor, so there is nothing to look
			// up.
			if (nOffset < 0)
			{
				return null;
			}

			// Any failure while reading the document or looking for word bounds gives no keyword
			// rather than an exception, because help lookup is optional.
			try
			{
				// A zero length is a bare cursor, so the word around the cursor is used; otherwise
				// the selected text is returned exactly as it stands.
				if (nLength == 0)
				{
					int nLine = doc.FindLineByOffset(nOffset);
					// An offset past the last line, or a line lookup that fails, yields no keyword
					// instead of reading outside the document.
					if (nLine < 0 || nLine >= doc.LineCount)
					{
						return null;
					}

					string stLine = doc.GetLineText(nLine);

					int nLineOffset = doc.GetLineStartOffset(nLine);
					// Both word searches run on the line's own text, so the document offset is
					// first made relative to the line start. With a line starting at offset 100
					// and the cursor at 107, the search position is 7.
					int nWordStart = Utilities.TextUtilities.FindWordStart(stLine, nOffset - nLineOffset, String.Empty);
					int nWordEnd = Utilities.TextUtilities.FindWordEnd(stLine, nOffset - nLineOffset, String.Empty);

					// The word bounds are line-relative, so the line start offset is added back to
					// turn them into document offsets for GetText.
					return doc.GetText(nLineOffset + nWordStart, nWordEnd - nWordStart);
				}

				return doc.GetText(nOffset, nLength);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns a specific URL, which is used for the link button in the bottom of the Online help.
		/// </summary>
		/// <returns>The URL to be used for the link button in the bottom of the Online help.</returns>
		/// <remarks>In the super implementation, this method returns null.</remarks>
		public string GetOnlineHelpUrl()
		{
			return null;
		}

		#endregion

		#region Intellisense on Demand

		/// <summary>
		/// Returns the information needed for quick-tip of intellisense on demand. 
		/// </summary>
		/// <param name="accessPath">The access path for which to return the quick tip data.</param>
		/// <returns>The quick tip information.</returns>
		public virtual Controls.Controls.QuickTipData GetQuickTipData(string accessPath)
		{
			return null;
		}

		#endregion

		#region initialize component

		/// <summary>
		/// Initializes the components of this control.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "AbstractIECTextEditorBase";
			this.ResumeLayout(false);
		}

		#endregion
	}
}

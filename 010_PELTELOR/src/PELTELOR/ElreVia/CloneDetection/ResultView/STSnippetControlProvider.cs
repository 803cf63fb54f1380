/*
 * Hosts a read-only IEC text editor around an ST snippet editor for showing a clone's source.
 * SetSTSnippet replaces the shown text by reinitialising the editor, either with a provider that
 * returns the given document or with the fallback provider when there is none, and then reloads.
 * SelectAndMark first removes marks made with every renderer palette brush and with the difference
 * brush. It then marks each given position with its own brush and places the caret at the first
 * one.
 */
#region Using-Directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ActionObject;

#endregion


namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
	#region internal class STSnippetControlProvider
	/// <summary>
	/// Provides a read-only ST-Text-Document-Viewer to display ST-Snippets.
	/// </summary>
	internal sealed class STSnippetControlProvider
	{
		#region Attribute 
		/// <summary>
		/// Fallback provider shared by all instances, used at construction and whenever no document
		/// is given.
		/// </summary>
		private readonly static ITextDocumentProvider DUMMY_TEXT_DOCUMENT_PROVIDER = new DummySTSnippetTextDocumentProvider();
		private ISTSnippetEditor _sTSnippetEditor = null;
		private IIECTextEditor7 _iceTextEditor = null;
		private static Brush s_brushHighlight = Brushes.Yellow;
		
		#endregion


		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="szClient"></param>
		internal STSnippetControlProvider(Size szClient)
		{
			this._iceTextEditor = APEnvironment.CreateIECTextEditor();
			// Anchored on all four sides so the editor resizes with its container.
			this._iceTextEditor.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
													 AnchorStyles.Left | AnchorStyles.Right;
			this._iceTextEditor.Control.Location = new Point(3, 23);
			Size sz = new Size(szClient.Width, szClient.Height - 20);
			this._iceTextEditor.Control.Size = sz;

            this._sTSnippetEditor = APEnvironment.CreateSTSnippetEditor();
            // The editor is initialised with the fallback provider so it can be shown before any
            // snippet is set.
            this._iceTextEditor.Initialize((IEditor)_sTSnippetEditor, null, null, DUMMY_TEXT_DOCUMENT_PROVIDER,
							   MonitoringMode.None, false);

			this._iceTextEditor.EnableInputAssistant = false;
			this._iceTextEditor.ShowPrecompileErrors = false;
			this._iceTextEditor.ReadOnly = true;
			this._iceTextEditor.Reload();
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets the Control instance.
		/// </summary>
		internal Control TextEditorControl { get { return _iceTextEditor.Control; } }
		#endregion


		#region Methods
		/// <summary>
		/// Sets the ST-Text taken from the specified ITextDocument instance.
		/// </summary>
		/// <param name="textDoc"></param>
		internal void SetSTSnippet(ITextDocument textDoc)
		{
			if (textDoc == null)
			{
				// A null document clears the text and reverts to the fallback provider.
				this._sTSnippetEditor.STContent = string.Empty;
				this._iceTextEditor.Initialize((IEditor)this._sTSnippetEditor, null, null, DUMMY_TEXT_DOCUMENT_PROVIDER,
							   MonitoringMode.None, false);
			}
			else
			{
				this._sTSnippetEditor.STContent = textDoc.Text;
				this._iceTextEditor.Initialize((IEditor)this._sTSnippetEditor, null, null, new STSnippetTextDocumentProvider(textDoc),
							   MonitoringMode.None, false);
			}

			// ShowPrecompileErrors and ReadOnly are set again after each Initialize, before
			// Reload, as in the constructor.
			this._iceTextEditor.ShowPrecompileErrors = false;
			this._iceTextEditor.ReadOnly = true;

			this._iceTextEditor.Reload();
		}
		internal void SelectAndMark(IEnumerable<SourcePositionDescription> positionsToMark)
		{
			// Marks from an earlier call may use any palette brush or the difference brush, so all
			// are removed first; null positions only clear the marks.
			foreach (Brush brushToUnmark in HashcodeHighlightningTreeTableViewRenderer.BackgroundBrushes)
            {
                _iceTextEditor.UnmarkAll(brushToUnmark);
            }
            _iceTextEditor.UnmarkAll(ResultView.s_DifferenceBrush);
			if (positionsToMark != null)
			{
                long iPositionCombination_1 = 0;
                bool bFirst = true;
                foreach (SourcePositionDescription sourcePositionDesc in positionsToMark)
                {
                    // The caret goes to the first position with length 1; an empty but non-null
                    // sequence leaves iPositionCombination_1 at 0, so position 0 is selected.
                    if (bFirst)
                    {
                        bFirst = false;
                        iPositionCombination_1 = sourcePositionDesc.PositionCombination;
                        this._iceTextEditor.Select(iPositionCombination_1, 1);
                    }

                    this._iceTextEditor.Mark(sourcePositionDesc.PositionCombination, sourcePositionDesc.Length, sourcePositionDesc.BackgroundBrush);
                }
                // Selecting the first position again after all marks are placed leaves that spot
                // selected.
                this._iceTextEditor.Select(iPositionCombination_1, 1);	
			}

		}
		#endregion


		#region internal class STSnippetTextDocumentProvider
		/// <summary>
		/// Provides a ITextDocument instance we passed at the constructor to get initialized in a read-only manner.
		/// </summary>
		internal class STSnippetTextDocumentProvider : ITextDocumentProvider
		{
			#region Attribute
			private ITextDocument _textDoc = null;
			#endregion


			#region Construction
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="textDoc"></param>
			internal STSnippetTextDocumentProvider(ITextDocument textDoc)
			{
				this._textDoc = textDoc;
			}
			#endregion


			#region Implementation of ITextDocumentProvider
			/// <summary>
			/// Gets the managed ITextDocument instance.
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public ITextDocument GetTextDocument(IObject obj)
			{
				// Returns the same document for any object; obj is ignored.
				return this._textDoc;
			}
			#endregion


		}
		#endregion


		#region private class DummySTSnippetTextDocumentProvider
		/// <summary>
		/// Provides a dummy ITextDocument instance.
		/// </summary>
		private class DummySTSnippetTextDocumentProvider : ITextDocumentProvider
		{
			#region Implementation of ITextDocumentProvider
			public ITextDocument GetTextDocument(IObject obj)
			{
				// Only an action object with an ST implementation yields a document; anything else
				// throws ArgumentException.
				IActionObject act = obj as IActionObject;
				if (act != null)
				{
					ISTImplementationObject imp = act.Implementation as ISTImplementationObject;
					if (imp != null)
					{
						return imp.TextDocument;
					}
				}

				throw new ArgumentException("Wrong type.");
			}
			#endregion


		}
		#endregion


	}
	#endregion

}
